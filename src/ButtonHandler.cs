using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Menu button handler; the public methods are meant as button click targets and switch scenes by
/// name, so each name must match a scene in the build settings.
/// </summary>
public class ButtonHandler : MonoBehaviour
{
    public CursorMode cursorMode = CursorMode.Auto;
    public Vector2 hotSpot = Vector2.zero;
    public Texture2D candyTexture;
    // Start is called before the first frame update
    void Start()
    {
        // Puts the candy cursor on at once, so the menu shows the same default cursor that the
        // Main scene starts with.
        Cursor.SetCursor(candyTexture, hotSpot, cursorMode);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void quit(){
        Application.Quit();
    }

    public void start(){
        SceneManager.LoadScene("Main");
    }

    public void startScreen(){
        SceneManager.LoadScene("StartScreen");
    }

    public void instructions(){
        SceneManager.LoadScene("Instructions");
    }
}
