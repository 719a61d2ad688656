/*
 * Checks the game end to end through the host's text commands. xUnit makes a new instance for each
 * test, and the constructor's Host.Start reloads StartScreen, so each test begins at the start
 * screen even though the host and engine keep their state in static fields. Run sends commands in
 * order and parses only the last returned state line into a field map. Number reads a field as a
 * float, and ClickAt turns a ground point into the click command that hits it through the top-down
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the game, each run from a fresh start of the host with typed commands.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        Host.Start();
    }

    // Runs the commands and reads the last state line into its fields.
    static Dictionary<string, string> Run(params string[] commands)
    {
        // Each command's line replaces the one before, so only the last is kept, and no commands
        // gives an empty map.
        string line = commands.Aggregate("", (last, command) => Host.Command(command));
        // A value runs lazily up to the next " word=" or the end, so it may hold spaces and
        // commas, as in "Candy(1 9.9)". An empty value such as "shown=" becomes "".
        return Regex.Matches(line, @"(\w+)=(.*?)(?= \w+=|$)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
    }

    static float Number(Dictionary<string, string> state, string field) => float.Parse(state[field], CultureInfo.InvariantCulture);

    // A click on the point x, z of the ground, through the camera that looks straight down.
    static string ClickAt(float x, float z)
    {
        // Found by the MainCamera tag among active scene objects, so this works only in Main.
        Vector3 camera = Camera.main.transform.position;
        // Inverts the camera's ray: the screen centre (400, 300) lies below the camera, at 20
        // pixels a unit. Example: with the camera at (0, 13, -3), the point x 1, z 10 gives "click
        // 420 560".
        return FormattableString.Invariant($"click {400 + (x - camera.x) * 20} {300 + (z - camera.z) * 20}");
    }

    [Fact]
    public void MenuOpensTheScenesAndQuits()
    {
        // wait 0 runs no frame and just reports the start screen's cursor.
        Assert.Equal("candy", Run("wait 0")["cursor"]);
        Assert.Equal("Instructions", Run("press instructions")["scene"]);
        Assert.Equal("StartScreen", Run("press startScreen")["scene"]);
        // From StartScreen, instructions and then start reaches Main.
        Assert.Equal("Main", Run("press instructions", "press start")["scene"]);
        // Back at the start screen, whose quit sets Application.quitting.
        Host.Start();
        Run("press quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void HostRefusesWhatItCannotRun()
    {
        Assert.Equal(Host.Usage, Host.Command("jump"));
        Assert.Equal(Host.Usage, Host.Command("wait soon"));
        // selectCandy is a button of Main only, and this test is still on the start screen.
        Assert.Equal("no button selectCandy here", Host.Command("press selectCandy"));
    }

    [Fact]
    public void HamletRunsSteersAndTheCameraFollows()
    {
        // The expected values count 151 frames of 0.02 s: one for the press plus 100 and 50 for
        // the waits, so 3.02 seconds. At 10 units a second z is 30.2 and health is 100 - 3.02, and
        // the last second of steer 1 moves x by 10.
        var state = Run("press start", "wait 2", "steer 1", "wait 1");
        Assert.Equal(30.2, Number(state, "z"), 2);
        Assert.Equal(10, Number(state, "x"), 2);
        Assert.Equal(10, Number(state, "speed"), 2);
        Assert.Equal(100 - 3.02, Number(state, "health"), 2);
        // Screen.width is 800, so the bar is 7.6 pixels per point of health.
        Assert.Equal(0.0095 * 800 * Number(state, "health"), Number(state, "bar"), 1);
        Assert.Equal(("3/3", "2/2"), (state["candy"], state["underwear"]));
        Vector3 camera = Camera.main.transform.position;
        // The camera has kept its starting offset, three behind Hamlet in z, and has followed him
        // in x.
        Assert.Equal("10 13 27.2", FormattableString.Invariant($"{camera.x:0.##} {camera.y:0.##} {camera.z:0.##}"));
    }

    [Fact]
    public void ReachingTheGoalWinsAndFreezes()
    {
        // 55 seconds at 10 a second carries Hamlet past the goal at z 500.
        var won = Run("press start", "wait 55");
        Assert.Equal("won,restart", won["shown"]);
        Assert.True(Number(won, "z") >= 500);
        // After the win, another second changes neither position nor health.
        var later = Run("wait 1");
        Assert.Equal((won["z"], won["health"]), (later["z"], later["health"]));
    }

    [Fact]
    public void HealthBelowOneLosesAndFreezes()
    {
        Run("press start");
        for (int i = 0; i < 8; i++){
            // The camera stays 3 behind Hamlet, so each click at 400 560 hits the ground 10 ahead
            // of him, in line with the camera. The candies placed drain health until it drops
            // below one.
            Run("click 400 560", "wait 1");
        }
        var lost = Run("wait 1");
        Assert.Equal("lost,restart", lost["shown"]);
        Assert.Contains("Lost", lost["anim"].Split(','));
        // As after a win, the lost run stays frozen.
        var later = Run("wait 1");
        Assert.Equal((lost["z"], lost["health"]), (later["z"], later["health"]));
    }

    [Fact]
    public void ClicksPlaceTheSelectedItemsWithinTheirCaps()
    {
        Run("press start", "wait 4");
        // The click falls on the wall at z 50, so nothing is placed and the count stays full.
        var onWall = Run(ClickAt(0, 50));
        Assert.Equal(("3/3", ""), (onWall["candy"], onWall["items"]));
        Host.Start();
        Run("press start");
        // A point only 5 ahead of Hamlet is refused, while one 10 ahead is taken.
        Assert.Equal("", Run(ClickAt(0, 5))["items"]);
        var candy = Run(ClickAt(1, 10));
        Assert.Equal(("2/3", "Candy(1 9.9)"), (candy["candy"], candy["items"]));
        Run(ClickAt(0, 12), ClickAt(0, 12));
        // A fourth click with none left places nothing, so three items stay in the scene.
        Assert.Equal("0/3", Run(ClickAt(0, 12))["candy"]);
        Assert.Equal(3, Run("wait 0")["items"].Split(',').Length);
        // rightclick cycles the item: candy, underwear, pill, then candy again.
        Assert.Equal("underwear", Run("rightclick")["cursor"]);
        Run(ClickAt(0, 12), ClickAt(0, 12), ClickAt(0, 12));
        Assert.Equal("0/2", Run("wait 0")["underwear"]);
        Assert.Equal("pill", Run("rightclick")["cursor"]);
        for (int i = 0; i < 4; i++){
            Run(ClickAt(0, 12));
        }
        var all = Run("rightclick");
        // The caps are 3 candies, 2 underwear and 4 pills.
        Assert.Equal((3, 2, 4), (Regex.Count(all["items"], "Candy"), Regex.Count(all["items"], "Underwear"), Regex.Count(all["items"], "Pill")));
        Assert.Equal("candy", all["cursor"]);
        Assert.Equal("pill", Run("press selectPills")["cursor"]);
        Assert.Equal("underwear", Run("press selectUnderwear")["cursor"]);
        Assert.Equal("candy", Run("press selectCandy")["cursor"]);
    }

    [Fact]
    public void CandyRollsInAndGivesASugarRush()
    {
        Run("press start");
        var placed = Run(ClickAt(0, 10));
        // 35 frames after the click the candy has reached Hamlet. Speed doubles to 20, and health
        // has lost 15 beyond the 0.7 spent running.
        var rush = Run("wait 0.7");
        Assert.Equal((20, "Sugar Rush"), (Number(rush, "speed"), rush["anim"]));
        Assert.Equal(Number(placed, "health") - 0.7 - 15, Number(rush, "health"), 2);
        // By 1.7 s the rush is over. The used candy comes back between 2.9 and 3.1 s after the
        // click.
        Assert.Equal(10, Number(Run("wait 1"), "speed"), 2);
        Assert.Equal("2/3", Run("wait 1.2")["candy"]);
        Assert.Equal("3/3", Run("wait 0.2")["candy"]);
    }

    [Fact]
    public void UnderwearPullsHamletIn()
    {
        Run("press start", "press selectUnderwear");
        // Placed 4 to the right and 8 ahead, and within 0.3 s Hamlet has been drawn past x 0.5
        // toward it.
        var placed = Run(ClickAt(4, 8));
        Assert.True(Number(Run("wait 0.3"), "x") > 0.5);
        var touched = Run("wait 0.7");
        // By 1 s he has touched it, which costs 5 health beyond one second of running.
        Assert.Equal(Number(placed, "health") - 1 - 5, Number(touched, "health"), 2);
        // Its charge returns between 6.9 and 7.1 s after the click.
        Assert.Equal("1/2", Run("wait 5.9")["underwear"]);
        Assert.Equal("2/2", Run("wait 0.2")["underwear"]);
    }

    [Fact]
    public void PillsSlowHamletPutHimToSleepAndWin()
    {
        // Seeded so that the two first pills together put him to sleep without a win.
        UnityEngine.Random.InitState(1089);
        // Steer 1 for 0.3 s, 15 frames, moves Hamlet to x 3, so pills clicked at x 3 and 10 ahead
        // lie in his path.
        float z = Number(Run("press start", "steer 1", "wait 0.3", "steer 0", "press selectPills"), "z");
        Run(ClickAt(3, z + 10), ClickAt(3, z + 10));
        var asleep = Run("wait 1");
        // Two pills leave toxication between 80 and 100, where he sleeps without moving, and both
        // pills are used up.
        Assert.InRange(Number(asleep, "toxication"), 80, 100);
        Assert.Equal(("asleep", "", "0"), (asleep["shown"], asleep["items"], asleep["speed"]));
        Assert.Contains("Sleeping", asleep["anim"]);
        var still = Run("wait 0.5");
        Assert.Equal((asleep["z"], asleep["health"]), (still["z"], still["health"]));
        // Toxication falls by 2 in half a second, so 4 a second, while health stays put.
        Assert.Equal(Number(asleep, "toxication") - 2, Number(still, "toxication"), 2);
        // Awake below 80, he runs at x0.2, then x0.5 below 60, x0.8 below 40 and x1 below 20.
        var speeds = new List<string> { Run(FormattableString.Invariant($"wait {(Number(still, "toxication") - 79) / 4}"))["speed"] };
        // The first wait, (toxication - 79) / 4 seconds, brings toxication just under 80. Each 5 s
        // after it takes off 20 more, crossing into the next band.
        for (int i = 0; i < 3; i++){
            speeds.Add(Run("wait 5")["speed"]);
        }
        Assert.Equal(new[] { "2", "5", "8", "10" }, speeds);
        z = Number(Run("wait 0"), "z");
        // Five more pills 10 ahead of him end in the won screen within a second, as asserted.
        for (int i = 0; i < 5; i++){
            Run(ClickAt(3, z + 10));
        }
        Assert.Equal("won,restart", Run("wait 1")["shown"]);
    }

    [Fact]
    public void HittingAWallSlowsHamletAndTheWallGoes()
    {
        var hit = Run("press start", "wait 5");
        // After 5 s Hamlet is at the wall at z 50. His speed drops to a third, 3.3, and the
        // animation is Hit while the wall is still there.
        Assert.Equal((3.3, "Hit", "1"), (Math.Round(Number(hit, "speed"), 2), hit["anim"], hit["walls"]));
        // Within another half second the wall has gone, and 1.5 s later full speed is back.
        Assert.Equal("0", Run("wait 0.5")["walls"]);
        Assert.Equal(10, Number(Run("wait 1.5"), "speed"), 2);
        Host.Start();
        // Boxes touch only when their centres are closer than 2.5 in x. At x 3, Hamlet's 1-wide
        // box clears the 4-wide wall, so he passes at full speed and the wall stays.
        var past = Run("press start", "steer 1", "wait 0.3", "steer 0", "wait 5");
        Assert.Equal((10, "", "1"), (Number(past, "speed"), past["anim"], past["walls"]));
    }

    [Fact]
    public void RestartOnlyAfterTheEndAndQuitGoesBack()
    {
        Run("press start");
        // Restart is hidden until the run has ended.
        Assert.Equal("no button restart here", Host.Command("press restart"));
        Run("wait 55");
        var fresh = Run("press restart");
        // Restart loads a fresh Main with one frame run: z 0.2, health 99.98 and full counts.
        Assert.Equal(("0.2", "99.98", "3/3", "2/2", ""), (fresh["z"], fresh["health"], fresh["candy"], fresh["underwear"], fresh["shown"]));
        // In Main, quit leads back to the start screen instead of quitting.
        Assert.Equal("StartScreen", Run("press quit")["scene"]);
    }
}
