/*
 * Drives the game from text. Main starts the host, then for each input line runs Command and
 * prints the state line it returns; it stops at the end of input, or as soon as a command has made
 * the application quit, without printing that last line. Start sets the build order, registers
 * Fill as the scene builder and loads the first scene before its first frame. Commands advance the
 * game only through Frame, which runs engine frames of Step seconds. Fill runs on each scene load:
 * it rebuilds the buttons table and sets filled so that Frame knows a load happened. State then
 * reads the scene back into one line of key=value fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: fills the scenes with the objects that the scripts expect, as the
/// Inspector would, runs the frames on typed commands and prints one line of state after each.
/// </summary>
public static class Host
{
    /// <summary>
    /// Seconds per frame. "wait S" runs S / Step frames, rounded, so wait 1 runs 50 frames and wait
    /// 0.7 runs 35.
    /// </summary>
    public const float Step = 0.02f;
    public const string Usage = "commands: wait S | steer V | click X Y | rightclick | press NAME";

    // The buttons of the active scene: the object that shows each (null: always shown) and its target.
    static Dictionary<string, (GameObject shown, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// Forward speed in units per second, measured over the last frame that loaded no scene, and
    /// reported by State.
    /// </summary>
    static float speed;
    /// <summary>
    /// Set by Fill during a frame that loaded a scene, and cleared by Frame before each engine
    /// frame.
    /// </summary>
    static bool filled;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null){
            string state = Command(line);
            // Checked after the command, so the command that quits prints nothing and the loop
            // returns.
            if (Application.quitting){
                return;
            }
            Console.WriteLine(state);
        }
    }

    // Opens the first scene in the build, as the player does.
    public static void Start()
    {
        // Index 0 is the scene that LoadScene(0) asks for, and these names must match the ones
        // Fill checks.
        SceneManager.buildScenes = new[] { "StartScreen", "Instructions", "Main" };
        SceneManager.fill = Fill;
        Application.quitting = false;
        // Steering is reset here, so a restarted host does not keep the last steer.
        Input.axes["Horizontal"] = 0;
        SceneManager.LoadScene(0);
        // Applies the pending load now, so Fill builds StartScreen before the first frame runs.
        Engine.Load();
        Frame();
    }

    // Runs one command and returns the state line, a refusal, or the commands.
    public static string Command(string line)
    {
        // Runs of spaces count as one, and an empty line yields the command "" and so the usage
        // text.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = word.Length > 0 ? word[0] : "";
        try{
            if (command == "wait" && word.Length == 2){
                // A negative or very small time rounds to no frames, and the state is still
                // returned.
                for (int i = (int)Math.Round(Number(word[1]) / Step); i > 0; i--){
                    Frame();
                }
            }
            else if (command == "steer" && word.Length == 2){
                // Stays in force for every later frame until the next steer.
                Input.axes["Horizontal"] = Number(word[1]);
            }
            else if (command == "click" && word.Length == 3){
                Input.mousePosition = new Vector3(Number(word[1]), Number(word[2]), 0);
                Click(0);
            }
            else if (command == "rightclick" && word.Length == 1){
                Click(1);
            }
            else if (command == "press" && word.Length == 2){
                // A button whose shown object is null is always there. One whose object is
                // inactive, such as restart before the run ends, is refused just like a name that
                // this scene does not have.
                if (!buttons.TryGetValue(word[1], out var button) || button.shown?.activeSelf == false){
                    return "no button " + word[1] + " here";
                }
                // One frame follows so that the effect shows in the returned state, including any
                // scene load that the target asks for.
                button.click();
                Frame();
            }
            else{
                return Usage;
            }
        }
        catch (FormatException){
            return Usage;
        }
        return State();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A frame with the button down, then one with it up.
    static void Click(int button)
    {
        // The engine resets buttonDown at the end of each frame, so the button reads as down in
        // the first frame only.
        Input.buttonDown[button] = true;
        Frame();
        Frame();
    }

    // One frame; when it loaded a scene, one more, so that the new scene shows as it starts.
    static void Frame()
    {
        // Speed is measured against this position, taken before the frame from the player that is
        // active now.
        GameObject hamlet = GameObject.FindWithTag("Player");
        float z = hamlet?.transform.position.z ?? 0;
        filled = false;
        Engine.Frame(Step);
        // The extra frame runs on the new scene's objects, so their Start and first Update have
        // run before State reads them; speed is then set by that inner call.
        if (filled){
            Frame();
            return;
        }
        // Example: a move of 0.2 in z over one frame gives 0.2 / 0.02 = 10. With no player the
        // speed is 0.
        speed = hamlet != null ? (hamlet.transform.position.z - z) / Step : 0;
    }

    /// <summary>
    /// Called by the engine after it has emptied the scene. Any scene other than Main gets one menu
    /// object with its buttons: start in both, plus instructions and quit on StartScreen, or
    /// startScreen elsewhere. Main gets the player, camera, terrain, goal, wall, the three item
    /// prefabs and the UI objects, all wired into Movement as the Inspector would.
    /// </summary>
    static void Fill(string scene)
    {
        filled = true;
        buttons.Clear();
        if (scene != "Main"){
            ButtonHandler menu = new GameObject("Menu").AddComponent<ButtonHandler>();
            menu.candyTexture = new Texture2D { name = "candy" };
            buttons["start"] = (null, menu.start);
            if (scene == "StartScreen"){
                buttons["instructions"] = (null, menu.instructions);
                buttons["quit"] = (null, menu.quit);
            }
            else{
                buttons["startScreen"] = (null, menu.startScreen);
            }
            return;
        }
        // A 100 by 600 box centred at z 250, so it spans z from -50 to 550 and covers the goal at
        // 500; its top lies at y 0.
        Thing("Terrain", "Terrain", new Vector3(0, -0.5f, 250)).AddComponent<Collider>().size = new Vector3(100, 1, 600);
        GameObject hamlet = Thing("Hamlet", "Player", new Vector3(0, 1, 0));
        Movement m = hamlet.AddComponent<Movement>();
        // The controller is also the player's collider. The engine reports touching boxes only
        // when one of them has a Rigidbody, so the Rigidbody added next is what lets the player's
        // collisions be reported.
        m.controller = hamlet.AddComponent<CharacterController>();
        m.controller.size = new Vector3(1, 2, 1);
        m.playerRigidbody = hamlet.AddComponent<Rigidbody>();
        hamlet.AddComponent<Animator>();
        // Thirteen up and three behind the player; clicks go through this camera at 20 pixels a
        // world unit.
        m.camera = Thing("Main Camera", "MainCamera", new Vector3(0, 13, -3)).AddComponent<Camera>();
        m.goal = Thing("Goal", "Untagged", new Vector3(0, 0, 500));
        // A 4 by 2 by 1 box straight ahead at z 50, counted by State through its Wall tag.
        GameObject wall = Thing("Wall", "Wall", new Vector3(0, 1, 50));
        wall.AddComponent<Wall>();
        wall.AddComponent<Collider>().size = new Vector3(4, 2, 1);
        // Prefabs stay out of the scene, so they are never updated or collided, and State's items
        // list leaves them out.
        m.candy = Prefab("candy", "Candy");
        m.underwear = Prefab("underwear", "Underwear");
        m.pill = Prefab("pill", "Pill");
        m.candyCount = Thing("Candy Count", "Untagged", new Vector3()).AddComponent<Text>();
        m.underwearCount = Thing("Underwear Count", "Untagged", new Vector3()).AddComponent<Text>();
        m.hamletWonText = Thing("Won", "Untagged", new Vector3());
        m.hamletLostText = Thing("Lost", "Untagged", new Vector3());
        m.sleepText = Thing("Sleep", "Untagged", new Vector3());
        // This object also gates the restart button below, which can be pressed only while it is
        // active.
        m.restartButton = Thing("Restart", "Untagged", new Vector3());
        m.myGUIStyle = new GUIStyle();
        m.candyTexture = new Texture2D { name = "candy" };
        m.underwearTexture = new Texture2D { name = "underwear" };
        m.pillTexture = new Texture2D { name = "pill" };
        buttons["selectCandy"] = (null, m.selectCandy);
        buttons["selectUnderwear"] = (null, m.selectUnderwear);
        buttons["selectPills"] = (null, m.selectPills);
        buttons["quit"] = (null, m.quit);
        buttons["restart"] = (m.restartButton, m.restart);
    }

    static GameObject Thing(string name, string tag, Vector3 position)
    {
        // A new object joins the current scene's objects at once.
        GameObject thing = new GameObject(name) { tag = tag };
        thing.transform.position = position;
        return thing;
    }

    static GameObject Prefab(string name, string tag)
    {
        // The true flag keeps the object out of the scene; Instantiate copies its components into
        // new scene objects.
        GameObject prefab = new GameObject(name, true) { tag = tag };
        prefab.AddComponent<PickUp>();
        return prefab;
    }

    // The state line: the scene and cursor, and in Main what the screen shows of the run.
    public static string State()
    {
        // Fields are "key=value", separated by single spaces. In a menu no player is found, so
        // only scene and cursor appear.
        string state = "scene=" + SceneManager.GetActiveScene().name + " cursor=" + Cursor.texture?.name;
        GameObject hamlet = GameObject.FindWithTag("Player");
        if (hamlet == null){
            return state;
        }
        Movement m = hamlet.GetComponent<Movement>();
        Animator animator = hamlet.GetComponent<Animator>();
        var shown = new[] { ("won", m.hamletWonText), ("lost", m.hamletLostText), ("asleep", m.sleepText), ("restart", m.restartButton) };
        // Only scene objects are searched here, so the prefabs with these tags never show.
        var items = Engine.objects.Where(o => o.tag == "Candy" || o.tag == "Underwear" || o.tag == "Pill");
        // bar is the width of the last box drawn by OnGUI.
        return state + " x=" + F(hamlet.transform.position.x) + " z=" + F(hamlet.transform.position.z) + " speed=" + F(speed)
            + " health=" + F(m.dieValue) + " toxication=" + F(m.toxication) + " bar=" + F(GUI.lastBox.width)
            + " candy=" + m.candyCount.text + " underwear=" + m.underwearCount.text
            + " shown=" + string.Join(",", shown.Where(s => s.Item2.activeSelf).Select(s => s.Item1))
            + " anim=" + string.Join(",", animator.bools.Where(b => b.Value).Select(b => b.Key).Concat(animator.triggers))
            + " items=" + string.Join(",", items.Select(i => i.tag + "(" + F(i.transform.position.x) + " " + F(i.transform.position.z) + ")"))
            + " walls=" + Engine.objects.Count(o => o.tag == "Wall");
    }

    /// <summary>
    /// At most two decimals, with trailing zeros dropped: 10.0 gives "10", 3.333 gives "3.33" and
    /// 30.2 gives "30.2".
    /// </summary>
    static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
