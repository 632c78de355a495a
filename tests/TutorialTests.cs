/*
 * Plays the one-player and two-player tutorials through key presses and direct obstacle hits. It
 * checks layer placement, hints that appear only in their zones, keyboard or pad variants, restart
 * on death, and the final switch to TransitionScene.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : Harness
{
    /// <summary>
    /// Looked up on every read, because a restart puts a new Player object in the scene.
    /// </summary>
    static GameObject Player => Find("Player");

    [Fact]
    public void TutorialPlacesItsLayersShowsHintsInTheirZoneAndEndsInTheTransition()
    {
        Click("Play", "Bear", "Tutorial");
        Run();
        for (int i = 0; i < 3; i++)
        {
            // Each Layer i sits at rail height RailY(i) within three decimals, and its first child
            // is on physics layer walkable i.
            Assert.Equal(RailY(i), Find("Layer" + i).transform.position.y, 3);
            Assert.Equal("walkable" + i, Layer(Find("Layer" + i).transform.GetChild(0).gameObject));
        }
        Assert.Null(Find("JumpText"));
        // The jump hint must be absent at the start, shown once x passes 7.5, and gone again past
        // 9.6.
        RunUntil(() => Player.transform.position.x > 7.5f);
        Assert.Equal("Jump over the barrier", Text("JumpText"));
        RunUntil(() => Player.transform.position.x > 9.6f);
        Assert.Null(Find("JumpText"));

        // With no pad, the shoot hint shows the keyboard background first. Its key follows within
        // 30 runs, and the controller background never shows.
        RunUntil(() => Find("KeyboardBackground") != null, 400);
        Assert.NotNull(Find("ShootText"));
        Assert.Null(Find("KeyboardKey"));
        RunUntil(() => Find("KeyboardKey") != null, 30);
        Assert.Null(Find("ControllerBackground"));
        RunUntil(() => Scene == "TransitionScene", 500);
    }

    [Fact]
    public void WithAPadTheHintShowsTheControllerKeys()
    {
        // The pad is plugged in before the tutorial starts, so only the controller hint variant is
        // expected.
        EngineHost.PlugPad("Gamepad");
        Click("Play", "Bear", "Tutorial");
        Run();
        RunUntil(() => Find("ControllerBackground") != null, 400);
        RunUntil(() => Find("ControllerKey") != null, 30);
        Assert.Null(Find("KeyboardBackground"));
    }

    [Fact]
    public void DeathRestartsTheTutorial()
    {
        Click("Play", "Bear", "Tutorial");
        Run(10);
        Key(KeyCode.A);
        RunUntil(() => Player.transform.position.x > 7.2f);
        Key(KeyCode.D);
        Run();
        // A, then D near the barrier, leaves the player on rail 0 with one hit sound. The second D
        // past 9.2 moves to rail 1, where a death sound comes within 50 runs.
        Assert.Equal("player0rail0", Layer(Player));
        Assert.Equal(1, Count("sound: hit"));
        RunUntil(() => Player.transform.position.x > 9.2f);
        Key(KeyCode.D);
        Run();
        Assert.Equal("player0rail1", Layer(Player));
        RunUntil(() => Count("sound: death") == 1, 50);
        Run();
        Assert.Equal("TutorialScene", Scene);
        // After death the same tutorial scene is current and the player is back near x = 0.
        Assert.True(Player.transform.position.x < 1);
    }

    [Fact]
    public void TwoPlayersTutorialShowsBothKeysRespawnsALoneDeathAndRestartsWhenBothDie()
    {
        Click("TwoPlayers", "Play", "Tutorial");
        Run();
        // At the start Player0 is on rail 2 and Player1 on rail 0.
        Assert.Equal("player0rail2", Layer(Find("Player0")));
        Assert.Equal("player1rail0", Layer(Find("Player1")));
        Run(10);
        Key(KeyCode.RightArrow);
        RunUntil(() => Find("Player1").transform.position.x > 9.6f);
        Key(KeyCode.RightArrow);
        Run();
        Assert.Equal(1, Count("sound: hit"));
        RunUntil(() => Find("KeyboardBackgroundP1") != null, 200);
        // Both players' keyboard hints appear together: the P1 and P2 backgrounds, then both keys
        // within 30 runs.
        Assert.NotNull(Find("KeyboardBackgroundP2"));
        RunUntil(() => Find("Player1").transform.position.x > 10.6f);
        Key(KeyCode.LeftArrow);
        RunUntil(() => Find("KeyboardKeyP1") != null && Find("KeyboardKeyP2") != null, 30);

        // Recovering from the refused change, Player1 dies at the barrier on rail 0 and comes
        // back before the End.
        RunUntil(() => Find("Player1") == null, 50);
        RunUntil(() => Find("Player1") != null, 260);
        Assert.Equal("TwoPlayersTutorialScene", Scene);
        // The respawned Player1 is on rail 2, and the scene has not switched to the end.
        Assert.Equal("player1rail2", Layer(Find("Player1")));

        Get<PlayerMovement>("Player1").TakeObstacle(ObstacleType.Container);
        Get<PlayerMovement>("Player0").TakeObstacle(ObstacleType.Container);
        Run();
        Assert.Equal("TwoPlayersTutorialScene", Scene);
        // Both deaths in the same run restart the two-player tutorial instead of leaving it, with
        // Player0 back near x = 0.
        Assert.True(Find("Player0").transform.position.x < 1);
        RunUntil(() => Scene == "TransitionScene", 700);
    }
}
