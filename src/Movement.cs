/*
 * Moves the player forward and sideways each frame, keeps the camera over it, and decides win or
 * loss, while the mouse drops candy, underwear or pills onto the terrain ahead. Start sets every
 * tuning value and hides the end-of-game UI. Update then counts down the candy buff and the
 * wall-crash slowdown, decays toxication, drains dieValue and calls spawnStuff. PickUp instances
 * write into the public speed, buff, counter, dieValue and toxication fields, and Update reads
 * them back on the next frame. Once hamletWon or hamletLost is set, only the animator flag and the
 * counter labels keep updating until restart reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class Movement : MonoBehaviour
{
    bool raising;
    float sideSpeed;

    float standardSpeed;
    public float buffedSpeed;

    /// <summary>
    /// Current forward speed: standardSpeed normally, buffedSpeed after a candy pickup, and
    /// wallCrashSpeed after hitting a wall; whichever timer expires first resets it to
    /// standardSpeed.
    /// </summary>
    public float speed;

    float candyHeight;
    float underwearHeight;
    float pillHeight;

    /// <summary>
    /// Remaining sugar-rush time; each candy pickup adds standardSpeedBuffDuration, so two candies
    /// taken back to back leave about 1 second of boost.
    /// </summary>
    public float standardSpeedBuffDuration;
    public float speedBuffDuration;
    public bool speedBuffed;

    public CharacterController controller;
    public new Camera camera;

    public GameObject goal;

    public GameObject candy;
    public GameObject underwear;
    public GameObject pill;

    /// <summary>
    /// Placed-item counters capped at 3 candies and 2 underwear; PickUp decrements them when an
    /// item's lifetime ends, which frees a slot.
    /// </summary>
    int maxCandyNr;
    public int candyNr;
    int maxUnderWearNr;
    public int underWearNr;

    /// <summary>
    /// The player loses once dieValue drops below 1; it falls by 1 per second while moving, 15 per
    /// candy and 5 per underwear.
    /// </summary>
    float maxDieValue;
    public float dieValue;

    public Rigidbody playerRigidbody;

    bool wallCrash;
    float standardWallCrashDuration;
    float wallCrashDuration;
    float wallCrashSpeed;

    Animator animator;

    public GUIStyle myGUIStyle;
    public GameObject restartButton;
    bool hamletLost;
    bool hamletWon;
    public GameObject hamletWonText;
    public GameObject hamletLostText;

    /// <summary>
    /// Holds one of "Candy", "Underwear" or "Pills" and selects both the cursor texture and which
    /// branch of spawnStuff runs on left click.
    /// </summary>
    string spawnedObject;

    public Text candyCount;
    public Text underwearCount;

    /// <summary>
    /// Pills raise toxication and Update lowers it by 4 per second; the bands above 20, 40 and 60
    /// slow the player, 80 stops movement, and 100 wins the game.
    /// </summary>
    public float toxication;
    float toxicationSlowdown1;
    float toxicationSlowdown2;
    float toxicationSlowdown3;
    public GameObject sleepText;

    public CursorMode cursorMode = CursorMode.Auto;
    public Vector2 hotSpot = Vector2.zero;
    public Texture2D candyTexture;
    public Texture2D underwearTexture;
    public Texture2D pillTexture;

    // Start is called before the first frame update
    void Start()
    {
        raising = true;
        sideSpeed = 10f;
        standardSpeed = 10f;
        buffedSpeed = 2 * standardSpeed;
        speed = standardSpeed;
        candyHeight = 0.7f;
        underwearHeight = 0.1f;
        pillHeight = 0.1f;
        standardSpeedBuffDuration = 0.5f;
        speedBuffDuration = standardSpeedBuffDuration;
        speedBuffed = false;
        maxCandyNr = 3;
        candyNr = 0;
        maxUnderWearNr = 2;
        underWearNr = 0;
        maxDieValue = 100f;
        dieValue = maxDieValue;
        wallCrash = false;
        standardWallCrashDuration = 2f;
        wallCrashDuration = standardWallCrashDuration;
        wallCrashSpeed = 0.33f * standardSpeed;

        animator = gameObject.GetComponent<Animator>();

        hamletLost = false;
        hamletWon = false;
        restartButton.SetActive(false);
        hamletWonText.SetActive(false);
        hamletLostText.SetActive(false);

        spawnedObject = "Candy";

        // Labels show the remaining placements, for example "3/3" at start and "1/3" after two
        // candies.
        candyCount.text = (maxCandyNr-candyNr).ToString() + "/" + maxCandyNr.ToString();
        underwearCount.text = (maxUnderWearNr-underWearNr).ToString() + "/" + maxUnderWearNr.ToString();

        toxication = 0;
        toxicationSlowdown1 = 0.8f;
        toxicationSlowdown2 = 0.5f;
        toxicationSlowdown3 = 0.2f;
        sleepText.SetActive(false);

        Cursor.SetCursor(candyTexture, hotSpot, cursorMode);
    }

    // Update is called once per frame
    void Update()
    {
        animator.SetBool("Lost", hamletLost);

        candyCount.text = (maxCandyNr-candyNr).ToString() + "/" + maxCandyNr.ToString();
        underwearCount.text = (maxUnderWearNr-underWearNr).ToString() + "/" + maxUnderWearNr.ToString();

        if (hamletLost == false && hamletWon == false){
            spawnStuff();

            toxication -= Time.deltaTime * 4;

            // Holds the player at y = 0.98 whenever it rises above 1, so collisions or pickups
            // cannot lift it off the ground.
            if (transform.position.y > 1){
                Vector3 groundedPosition = new Vector3(transform.position.x, 0.98f, transform.position.z);
                transform.position = groundedPosition;
            }
            
            if (speedBuffed == true){
                animator.SetBool("Sugar Rush", true);
                speedBuffDuration -= Time.deltaTime;
                if (speedBuffDuration <= 0){
                    speed = standardSpeed;
                    speedBuffDuration = standardSpeedBuffDuration;
                    speedBuffed = false;
                    animator.SetBool("Sugar Rush", false);
                }
            }

            // Assigning standardSpeed when this timer ends also cancels any running candy boost,
            // because both timers write the same speed field.
            if (wallCrash == true){
                wallCrashDuration -= Time.deltaTime;
                if (wallCrashDuration <= 0){
                    speed = standardSpeed;
                    wallCrashDuration = standardWallCrashDuration;
                    wallCrash = false;
                    animator.SetBool("Sugar Rush", false);
                }
            }

            // Stays 1 below toxication 20; the checks below run in rising order, so the highest
            // band passed wins, e.g. toxication 50 gives 0.5 and a forward speed of 5.
            float speedModificator = 1f;

            if (toxication < 80){
                sleepText.SetActive(false);
                animator.SetBool("Sleeping", false);
            }

            //Toxication
            if (toxication >= 100){
                Debug.Log("WONZ!!!");
                hamletWon = true;
                // Turning gravity on after a win lets the body settle, since the grounding snap
                // above no longer runs once hamletWon is true.
                playerRigidbody.useGravity = true;
                hamletWonText.SetActive(true);
                restartButton.SetActive(true);
            }
            else{
                animator.SetBool("Sleepy", false);
                if (toxication > 20){
                    speedModificator = toxicationSlowdown1;
                    animator.SetBool("Sleepy", true);
                }
                if (toxication > 40){
                    speedModificator = toxicationSlowdown2;
                }
                if (toxication > 60){
                    speedModificator = toxicationSlowdown3;
                }
                // From 80 upward the whole movement branch is skipped, so while asleep the player
                // does not move, dieValue does not drain and the goal is not checked.
                if (toxication >= 80){
                    sleepText.SetActive(true);
                    animator.SetBool("Sleeping", true);
                }
                else{
                    // Forward motion uses Translate on the transform, while sideways input goes
                    // through the CharacterController, e.g. full right input moves 10 units per
                    // second.
                    transform.Translate(Vector3.forward * Time.deltaTime * speed * speedModificator);
                    Vector3 playerMovement = new Vector3(Input.GetAxis("Horizontal") * sideSpeed, 0, 0);
                    
                    animator.SetFloat("LeftRight", Input.GetAxis("Horizontal"));

                    controller.Move(playerMovement * Time.deltaTime);

                    // The camera is fixed 13 units high and 3 units behind the player on z,
                    // tracking only x and z.
                    Vector3 cameraPosition = new Vector3(transform.position.x, 13, transform.position.z - 3f);
                    camera.transform.position = cameraPosition;

                    if (transform.position.z >= goal.transform.position.z){
                        Debug.Log("WONZ!!!");
                        hamletWon = true;
                        playerRigidbody.useGravity = true;
                        hamletWonText.SetActive(true);
                        restartButton.SetActive(true);
                        animator.SetBool("Sugar Rush", false);
                        animator.SetBool("Sleepy", false);
                        animator.SetBool("Sleeping", false);
                    }

                    // The loss test runs before the decrement, so the game ends on the frame after
                    // dieValue falls below 1.
                    if (dieValue < 1){
                        Debug.Log("You are alive! LOSER!");
                        hamletLost = true;
                        hamletLostText.SetActive(true);
                        restartButton.SetActive(true);
                        animator.SetBool("Sugar Rush", false);
                        animator.SetBool("Sleepy", false);
                        animator.SetBool("Sleeping", false);
                    }
                    else{
                        dieValue -= Time.deltaTime;
                        Debug.Log(dieValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A wall hit cuts speed to a third of standard (3.33) for 2 seconds and restarts that timer
    /// even if a crash slowdown is already running.
    /// </summary>
    void OnCollisionEnter(Collision collision){
        if (collision.gameObject.CompareTag("Wall")){
            speed = wallCrashSpeed;
            wallCrashDuration = standardWallCrashDuration;
            wallCrash = true;

            animator.SetTrigger("Hit");
        }
    }

    void OnGUI () {
        // The bar width scales with dieValue, so at 100 it spans 95% of the screen, e.g. 1824 of
        // 1920 pixels.
        GUI.Box(new Rect (10, Screen.height - 40, 0.0095f * Screen.width * dieValue, 0.05f * Screen.height), "Hamlets wish to die('Health'):", myGUIStyle);
    }

    public void restart(){
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void selectCandy(){
        spawnedObject = "Candy";
        Cursor.SetCursor(candyTexture, hotSpot, cursorMode);
    }
    public void selectUnderwear(){
        spawnedObject = "Underwear";
        Cursor.SetCursor(underwearTexture, hotSpot, cursorMode);
    }
    public void selectPills(){
        spawnedObject = "Pills";
        Cursor.SetCursor(pillTexture, hotSpot, cursorMode);
    }

    /// <summary>
    /// Returns to the start screen rather than closing the application.
    /// </summary>
    public void quit(){
        SceneManager.LoadScene("StartScreen");
    }

    public void spawnStuff(){
        // A right click cycles Candy, Underwear, Pills and back to Candy; returning at once keeps
        // a left click in the same frame from placing anything.
        if (Input.GetMouseButtonDown(1)){
            if (spawnedObject == "Candy"){
                selectUnderwear();
                return;
            }
            else if (spawnedObject == "Underwear"){
                selectPills();
                return;
            }
            else if (spawnedObject == "Pills"){
                selectCandy();
                return;
            }
        } 

        if (Input.GetMouseButtonDown(0) && spawnedObject == "Candy"){
            Ray cameraClick = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(cameraClick, out hit)){
                if (hit.collider.gameObject.CompareTag("Terrain")){
                    if (candyNr < maxCandyNr){
                        // Only terrain points more than 5 units ahead of the player on z are
                        // accepted, so nothing can be dropped on or behind the player.
                        if (hit.point.z - transform.position.z > 5){
                            Vector3 spawnPosition = new Vector3(hit.point.x, candyHeight, hit.point.z);
                            Instantiate(candy, spawnPosition, Quaternion.Euler( 0, 0, 0));
                            candyNr++;
                        }
                    }
                    
                }
            }
        }

        if (Input.GetMouseButtonDown(0) && spawnedObject == "Underwear"){
            Ray cameraClick = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(cameraClick, out hit)){
                if (hit.collider.gameObject.CompareTag("Terrain")){
                    if (underWearNr < maxUnderWearNr){
                        if (hit.point.z - transform.position.z > 5){
                            Vector3 spawnPosition = new Vector3(hit.point.x, underwearHeight, hit.point.z);
                            Instantiate(underwear, spawnPosition, Quaternion.Euler( -90, Random.Range(0f, 360f), 0));
                            underWearNr++;
                        }
                    }
                }
            }
        }

        if (Input.GetMouseButtonDown(0) && spawnedObject == "Pills"){
            Ray cameraClick = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(cameraClick, out hit)){
                if (hit.collider.gameObject.CompareTag("Terrain")){
                    // Pills have no counter or cap, so they can be placed on every valid click.
                    if (hit.point.z - transform.position.z > 5){
                        Vector3 spawnPosition = new Vector3(hit.point.x, pillHeight, hit.point.z);
                        Instantiate(pill, spawnPosition, Quaternion.Euler( 0, Random.Range(0f, 360f), 0));
                    }
                }
            }
        }
    }
}
