/*
 * Tests drive the game through Game.Do commands and check the one-line screen, GameManager fields
 * and the recorded host calls. The constructor reloads the scene before each test, and some tests
 * reload again with Game.Load to try another ending. Swim keeps the fish near the middle so a run
 * lasts until a condition holds, and frame counts turn into seconds through Game.Step.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static: all tests stay in this class and run one at a time.
public class GameTests
{
    /// <summary>
    /// bg[12] accepts either sprite per tile; the wave field is cut off by Shown.
    /// </summary>
    const string ReadyScreen = "^Ready \\| dialog: 点击屏幕任意位置使鱼儿游动起来，避开一切危险，到达终点就是胜利！ \\| buttons: start, back \\| fish: y=0.00 angle=0.0 \\| boxes: - \\| gate: - \\| bg: 0.00 bg[12], 20.00 bg[12]$";
    static GameManager gm => Game.gm;
    static float Y => Game.fish.transform.position.y;
    static float X => Game.Boxes()[0].transform.position.x;

    /// <summary>
    /// xUnit builds a new instance per test, so each starts from a fresh scene and an empty record
    /// of host calls.
    /// </summary>
    public GameTests() => Game.Load();

    static void Do(params string[] commands) => Array.ForEach(commands, Game.Do);

    // The screen but the water wave, which changes on its own.
    static string Shown() => Game.Screen().Split(" | wave")[0];

    // Frames where the fish is tapped whenever it sinks below the middle, until done.
    static int Swim(Func<bool> done)
    {
        int frames = 0;
        // Capped at 3000 frames, 60 seconds, so a condition that never holds still ends.
        for (; !done() && frames < 3000; frames++) Do(Y < 0 ? "tap" : "wait 1");
        return frames;
    }

    [Fact]
    public void ReadyScreenShowsTheStartTextAndNothingMoves()
    {
        string ready = Shown();
        Do("wait 100", "tap");
        // 100 frames and a tap before start change nothing on screen.
        Assert.Matches(ReadyScreen, ready);
        Assert.Equal(ready, Shown());
    }

    [Fact]
    public void StartRunsHidesTheDialogAndBearsAnObstacle()
    {
        Do("start");
        Assert.Matches("^Running \\| dialog: - \\| buttons: back \\| .* boxes: [0-9.]+,[-0-9.]+ \\|", Shown());
    }

    [Fact]
    public void TapOnTheWaterSwimsAndTiltsUpSinkingTiltsDown()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Do("start", "wait 10", "callAndroid");
        // After 10 frames of sinking, y lies between -0.10 and -0.99 with a downward tilt.
        Assert.Matches("fish: y=-0.[1-9][0-9] angle=-", Shown());
        Assert.DoesNotContain("sound", output.ToString());
        for (int i = 0; i < 30; i++) Do("tap");
        Assert.Matches("fish: y=[1-9].[0-9]+ angle=20.0 ", Shown());
        Assert.Contains("sound: Fish", output.ToString());
    }

    [Fact]
    public void ObstaclesAreBornInTimeAtTheirPlaceScrollAndGo()
    {
        Do("start");
        GameObject newest = Game.Boxes()[0];
        int frame = 0, last = 0;
        Swim(() =>
        {
            if (Game.Boxes().Last() != newest)
            {
                newest = Game.Boxes().Last();
                Assert.Equal(gm.boxPos_x, newest.transform.position.x);
                Assert.InRange(Math.Abs(newest.transform.position.y), gm.minPox_y, gm.maxPox_y);
                // Births 0.48 to 1.52 seconds apart, that is 24 to 76 frames.
                Assert.InRange((frame - last) * Game.Step, 0.48f, 1.52f);
                last = frame;
            }
            Assert.True(X > -12);
            return ++frame > 750;
        });
        Assert.True(X < -8);
    }

    [Fact]
    public void BackgroundTilesScrollAndLeapfrog()
    {
        Do("start");
        // 500 frames are 10 seconds, in which speed 2 moves a tile its width of 20.
        Assert.InRange(Swim(() => Game.tiles[0].repeatTime < 2), 498, 502);
        // The tile from 0 now stands near 20 and the tile from 20 near 0.
        Assert.Matches("bg: (19.9[0-9]|20.00) bg., -0.0[0-9] bg.$", Shown());
    }

    [Fact]
    public void GateIsBornWhenRepeatsRunOutStopsObstaclesAndIsReached()
    {
        Do("start");
        int frames = Swim(() => Game.Gate() != null);
        // The gate appears at x 20, to two decimals, on a tile whose repeats are spent.
        Assert.Equal(20, Game.Gate().transform.position.x, 2);
        Assert.Equal(0, Game.Gate().transform.parent.GetComponent<BackgroundControl>().repeatTime);
        GameObject[] boxes = Game.Boxes();
        frames += Swim(() => gm.gameState != GameState.Running);
        // No box is born after the gate appears.
        Assert.Empty(Game.Boxes().Except(boxes));
        Assert.True(frames * Game.Step < 60);
        // One more frame shows the ending screen.
        Do("wait 1");
        Assert.StartsWith("EndSuccess | dialog: 恭喜您，放生成功！ | buttons: goOn 再来一次, end |", Shown());
    }

    [Fact]
    public void BottomEdgeAndObstaclesEndInFailureTopEdgeOnlyStops()
    {
        Do("start", "wait 100");
        Assert.StartsWith("EndFail | dialog: 真遗憾，放生失败! | buttons: goOn 再来一次, end |", Shown());
        Game.Load();
        Do("start");
        // A box moved onto the fish overlaps it on the next frame.
        Game.Boxes()[0].transform.position = Game.fish.transform.position;
        Do("wait 1");
        Assert.Equal(GameState.EndFail, gm.gameState);
        Game.Load();
        Do("start");
        // 100 taps reach the top edge, which holds the fish above 4.5 without ending the run.
        for (int i = 0; i < 100; i++) Do("tap");
        Assert.True(gm.gameState == GameState.Running && Y > 4.5f);
    }

    [Fact]
    public void PauseShowsItsTextAndStopsEverything()
    {
        Do("start", "wait 30", "back");
        string paused = Shown();
        float timer = gm.timer;
        // Back and escape while paused leave the screen and timer unchanged.
        Do("wait 100", "back", "esc");
        Assert.StartsWith("Pause | dialog: 此时退出仍然会扣除您的放生次数，并导致放生失败，是否仍要退出？ | buttons: goOn 继续放生, end |", paused);
        Assert.Equal(paused, Shown());
        Assert.Equal(timer, gm.timer);
        Game.Load();
        Do("start", "wait 100", "esc");
        Assert.Equal(GameState.EndFail, gm.gameState);
    }

    [Fact]
    public void EscapePausesAndGoOnResumesFromWhereItStood()
    {
        Do("start", "wait 30", "esc", "wait 1");
        float box = X;
        Assert.StartsWith("Pause | dialog: 此", Shown());
        Do("wait 10", "goon");
        // Only the goon frame moved the box, 2 × 0.02 = 0.04 to the left.
        Assert.Equal(box - 2 * Game.Step, X, 3);
    }

    [Fact]
    public void GoOnAfterAnEndingRestartsTheScene()
    {
        Do("start");
        Swim(() => Game.Gate() != null);
        Do("wait 100", "goon");
        Assert.Matches(ReadyScreen, Shown());
    }

    [Fact]
    public void EndAndBackOnReadyTellTheHostToFinish()
    {
        // back on Ready records callFinish(), so Main stops before reading start.
        Console.SetIn(new StringReader("back\nstart\n"));
        Game.Main();
        Assert.Equal(GameState.Ready, gm.gameState);
        Assert.Equal(new[] { "callFinish()" }, AndroidJavaObject.calls);
        // Game.Load clears the record, so both expected entries come from this sequence.
        Game.Load();
        Do("start", "back", "end", "goon", "wait 100", "end");
        Assert.Equal(new[] { "callFinish()", "callFinish()" }, AndroidJavaObject.calls);
    }

    [Fact]
    public void MessagesPassBetweenTheGameAndTheHost()
    {
        Do("start", "callAndroid", "callUnity 你好");
        Assert.Equal(new[] { "callAndroid(游戏状态：Running)" }, AndroidJavaObject.calls);
        Assert.EndsWith("test: 你好", Game.Screen());
    }

    [Fact]
    public void WaterWaveChangesTextureEveryTenthOfASecond()
    {
        string textures = "";
        // Each character is the texture number; five frames, a tenth of a second, per texture.
        for (int i = 0; i < 30; i++, Do("wait 1")) textures += Game.Screen().Split("wave: wave")[1][0];
        Assert.Equal("111112222233333111112222233333", textures);
    }
}
