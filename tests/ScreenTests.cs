/*
 * Drives the menu and end screens by clicking buttons and loading scenes, then asserts which scene
 * is current. The start menu's player-count choice must still steer later screens. The game-over
 * score animates upward before its sound plays. Escape pauses the game, and the pause menu's
 * Continue and Exit restore time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests : Harness
{
    [Theory]
    [InlineData(1, "OnePlayerScene", "MenuSceneOnePlayer")]
    [InlineData(2, "TwoPlayersScene", "MenuSceneTwoPlayers")]
    public void TransitionPlaysOrGoesBackToTheMenuOfThePlayerCount(int players, string game, string menu)
    {
        // The player count is chosen on the start menu before the transition scene loads, so its
        // Play and Menu buttons are expected to route by that earlier choice: 1 gives
        // OnePlayerScene and MenuSceneOnePlayer, 2 gives TwoPlayersScene and MenuSceneTwoPlayers.
        Click(players == 1 ? "OnePlayer" : "TwoPlayers");
        SceneManager.LoadScene("TransitionScene");
        Run();
        Click("Play");
        Assert.Equal(game, Scene);
        SceneManager.LoadScene("TransitionScene");
        Run();
        Click("Menu");
        Assert.Equal(menu, Scene);
    }

    [Fact]
    public void TheScoreRollsUpOnceThenRestartReplaysAndExitLeaves()
    {
        Click("TwoPlayers");
        // The score is set before GameOverScene loads, so the screen counts up toward 5000 from a
        // seven-digit zero.
        StaticClass.score = 5000;
        SceneManager.LoadScene("GameOverScene");
        Run(2);
        Assert.Equal("Score : 0000000", Text("Score"));
        Run(24);
        // Substring(8) drops the eight characters of "Score : ". After 26 runs the shown value
        // must be partway, between 2000 and 3000, and the score sound must not have played yet.
        Assert.InRange(long.Parse(Text("Score").Substring(8)), 2000, 3000);
        Assert.Equal(0, Count("sound: score"));
        Run(26);
        Assert.Equal("Score : 0005000", Text("Score"));
        Run(50);
        // The full 5000 shows after 52 runs, and the score sound has played exactly once after 50
        // further runs.
        Assert.Equal(1, Count("sound: score"));
        Click("Restart");
        Assert.Equal("TwoPlayersScene", Scene);

        SceneManager.LoadScene("GameWonScene");
        Run();
        Click("Exit");
        Assert.Equal("StartScene", Scene);
    }

    [Fact]
    public void EscapeFreezesTimeAndScoreUntilContinueAndExitRestartsTime()
    {
        OnePlayer();
        Run(20);
        Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Find("GameMenu"));
        // Pausing selects Continue so keys or a pad can confirm it without a pointer.
        Assert.Equal("Continue", Get<EventSystem>("EventSystem").currentSelectedGameObject.name);
        (float time, float x, long score) = (Time.time, Find("Player").transform.position.x, GameManagerOne.Instance.score);
        Run(50);
        // After 50 runs with timeScale 0, the clock, the player's x and the score must all be
        // unchanged.
        Assert.Equal((time, x, score), (Time.time, Find("Player").transform.position.x, GameManagerOne.Instance.score));

        Click("Continue");
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Find("Score"));
        Run();
        Assert.True(Find("Player").transform.position.x > x);
        Key(KeyCode.Escape);
        Click("Exit");
        Assert.Equal("StartScene", Scene);
        // Leaving from the pause menu must reset timeScale to 1, or the start menu would stay
        // frozen.
        Assert.Equal(1, Time.timeScale);
    }
}
