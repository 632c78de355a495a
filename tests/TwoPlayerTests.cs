/*
 * Checks two-player play on a world built by World(false): separate keys per player, a frozen
 * score while one player is dead, respawn behind the partner, and game over when both die. Start
 * must run first in each test, because it fills the cached player objects that Blinking reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TwoPlayerTests : Harness
{
    /// <summary>
    /// A Container obstacle is used as a lethal hit; the tests expect the hit player's object to be
    /// gone right away.
    /// </summary>
    static void Kill(string player) => Get<PlayerMovement>(player).TakeObstacle(ObstacleType.Container);

    static GameObject player0;
    static GameObject player1;

    /// <summary>
    /// True when either cached player's sprite renderer is off, which is how the respawn blink
    /// shows.
    /// </summary>
    static bool Blinking() => !player0.GetComponent<SpriteRenderer>().enabled || !player1.GetComponent<SpriteRenderer>().enabled;

    static void Start()
    {
        World(false);
        Click("TwoPlayers", "Play", "Play");
        Run();
        (player0, player1) = (Find("Player0"), Find("Player1"));
    }

    [Fact]
    public void EachPlayerOnItsKeysAndALoneDeathRespawnsBehindThePartner()
    {
        Start();
        Run(9);
        Key(KeyCode.D);
        Key(KeyCode.LeftArrow);
        Run();
        Assert.Equal("player0rail2", Layer(Find("Player0")));
        Assert.Equal("player1rail0", Layer(Find("Player1")));
        long score = GameManagerTwo.Instance.score;
        Run(10);
        // While both are alive the score rises by 1 per run: 10 runs add 10.
        Assert.Equal(score + 10, GameManagerTwo.Instance.score);

        GameObject partner = Find("Player1");
        Kill("Player0");
        Assert.Null(Find("Player0"));
        // After a lone death the camera follows the surviving partner.
        Assert.Same(partner.transform, Get<CameraFollowX>("Main Camera").objectToFollow);
        score = GameManagerTwo.Instance.score;
        Run(149);
        Assert.False(Blinking());
        Run(100);
        // Over 249 runs with one player dead the score stays unchanged, and no blink shows by run
        // 149.
        Assert.Equal(score, GameManagerTwo.Instance.score);
        Assert.Null(Find("Player0"));
        Assert.Equal(0, Count("sound: reappear"));
        Run(2);
        Assert.Equal(1, Count("sound: reappear"));
        Assert.Equal("player0rail0", Layer(Find("Player0")));
        // The reappear sound and the respawn happen only after 251 runs: Player0 returns on rail
        // 0, about 2 units behind the partner's x.
        Assert.Equal(partner.transform.position.x - 2, Find("Player0").transform.position.x, 1);
    }

    [Fact]
    public void TheDeadOneBlinksBackBetweenThreeAndFiveSecondsAndBothDeadEndTheGame()
    {
        Start();
        Kill("Player1");
        Run(151);
        bool blinked = false;
        for (int i = 0; i < 95; i++)
        {
            Run();
            blinked |= Blinking();
        }
        // Between runs 152 and 246 after the kill, at least one run must show a hidden sprite.
        Assert.True(blinked);
        Kill("Player0");
        Run();
        Assert.Equal("GameOverScene", Scene);
        // The second death ends the game, and each death played its own sound.
        Assert.Equal(2, Count("sound: death"));
    }
}
