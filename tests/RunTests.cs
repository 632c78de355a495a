/*
 * Plays one-player runs and checks movement, scoring and hazards through what the scene exposes:
 * the player's layer and position, the camera, animator flags, particle systems, sound counts, the
 * score on GameManagerOne and the scene that gets loaded. Player and Score are looked up again at
 * each use, so they follow whatever the current scene holds. Several tests first build a world
 * with chosen obstacles and then step the game until a condition holds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Harness
{
    static GameObject Player => Find("Player");

    static long Score => GameManagerOne.Instance.score;

    [Fact]
    public void OnePlayerRunsOnRailOneJumpsChangesRailAndScores()
    {
        OnePlayer("Rat");
        Assert.Same(Assets.rat, Player.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Equal("player0rail1", Layer(Player));
        Assert.Equal(RailY(1) + 1, Player.transform.position.y, 3);
        Run(15);
        Assert.Equal(Player.transform.position.x + 5, Find("Main Camera").transform.position.x, 3);
        long score = Score;
        Run();
        // Each step while running adds 11 to the score, and the label shows the same number.
        Assert.Equal(score + 11, Score);
        Assert.Equal("Score: " + Score, Text("Score"));

        Key(KeyCode.W);
        Run(5);
        Assert.True(Player.transform.position.y > RailY(1) + 2);
        // A second W while still in the air does not jump again: after 40 more steps only one jump
        // sound has played and the player is back at rail height.
        Key(KeyCode.W);
        Run(40);
        Assert.Equal(1, Count("sound: jump"));
        Assert.Equal(RailY(1) + 1, Player.transform.position.y, 3);

        Key(KeyCode.D);
        Run();
        Assert.Equal("player0rail2", Layer(Player));
        Assert.Equal(RailY(2) + 1, Player.transform.position.y, 3);
        Run(5);
        Key(KeyCode.A);
        Run();
        Assert.Equal("player0rail1", Layer(Player));
    }

    [Fact]
    public void SlideLastsFromMinToMaxSlideTime()
    {
        OnePlayer();
        var animator = Player.GetComponent<Animator>();
        Key(KeyCode.S);
        Run();
        Assert.True(animator.GetBool("isSliding"));
        Assert.True(Player.transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        // A tapped slide is still on after 25 steps and has ended after 27.
        Run(24);
        Assert.True(animator.GetBool("isSliding"));
        Run(2);
        Assert.False(animator.GetBool("isSliding"));

        Key(KeyCode.S);
        Key(KeyCode.S);
        int held = 0;
        // S is pressed again on every pass; the loop can end before 100 only because each Key call
        // lets the game move on, and a held slide lasts 49 to 52 presses, about twice a tapped
        // one.
        while (animator.GetBool("isSliding") && held < 100)
        {
            Key(KeyCode.S);
            held++;
        }
        Assert.InRange(held, 49, 52);
    }

    [Fact]
    public void ABarrierStartsRecoveryAndASecondHitKills()
    {
        World(false, Assets.barriers);
        OnePlayer();
        var sprite = Player.GetComponent<SpriteRenderer>();
        RunUntil(() => Player.transform.position.x > 16.5f);
        float speed = Player.GetComponent<Rigidbody2D>().velocity.x;
        // The hit lands within 20 steps of passing x 16.5; one more step shows the slowdown and
        // the camera shake.
        RunUntil(() => Count("sound: hit") == 1, 20);
        Run();
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x < speed);
        Assert.NotEqual(0, Find("Main Camera").transform.position.y);
        // The sprite's green channel drops to 0 and comes back to 1, the flashing during recovery.
        RunUntil(() => sprite.color.g == 0, 12);
        RunUntil(() => sprite.color.g == 1, 12);

        // The manager is held before the scene changes so its score can still be compared with
        // StaticClass.score after game over.
        GameManagerOne manager = GameManagerOne.Instance;
        RunUntil(() => Scene == "GameOverScene", 300);
        Assert.Equal(1, Count("sound: death"));
        Assert.Equal(manager.score, StaticClass.score);
    }

    [Theory]
    [InlineData(ObstacleType.Container)]
    [InlineData(ObstacleType.TotalBarrier)]
    public void ContainersAndTotalBarriersKillAtOnce(ObstacleType type)
    {
        OnePlayer();
        Player.GetComponent<PlayerMovement>().TakeObstacle(type);
        Run();
        Assert.Equal("GameOverScene", Scene);
    }

    [Fact]
    public void HealEndsRecovery()
    {
        OnePlayer();
        var movement = Player.GetComponent<PlayerMovement>();
        movement.TakeObstacle(ObstacleType.HighBarrier);
        Run(10);
        movement.Heal();
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().color);
        movement.TakeObstacle(ObstacleType.LowBarrier);
        Run();
        // After Heal a low barrier counts as a first hit again, so the game goes on.
        Assert.Equal("OnePlayerScene", Scene);
        Assert.Equal(2, Count("sound: hit"));
    }

    [Fact]
    public void ARailChangeIntoAContainerIsRefusedAsAHit()
    {
        World(false, RampLine());
        OnePlayer();
        Run(10);
        Key(KeyCode.D);
        RunUntil(() => Player.transform.position.x > 16);
        Key(KeyCode.A);
        Run();
        // Moving back into the container's rail is refused: the layer stays rail 2 and a hit sound
        // plays.
        Assert.Equal("player0rail2", Layer(Player));
        Assert.Equal(1, Count("sound: hit"));
    }

    [Fact]
    public void ACoinAddsItsBonusAndASpeedBonusHeals()
    {
        World(true);
        OnePlayer();
        Run(6);
        GameObject coin = EngineHost.Live().First(go => go.GetComponent<CollectibleScore>() != null && Layer(go) == "reward1");
        RunUntil(() => coin.transform.position.x - Player.transform.position.x < 1, 500);
        long score = Score;
        // Steps until the destroyed coin compares equal to null, keeping the score from before the
        // last step; that step added the usual 11 plus the coin's 100.
        for (int i = 0; i < 20 && coin != null; i++)
        {
            score = Score;
            Run();
        }
        Assert.Equal(score + 11 + 100, Score);
        Assert.True(Count("sound: coin") > 0);

        var movement = Player.GetComponent<PlayerMovement>();
        movement.TakeObstacle(ObstacleType.LowBarrier);
        GameObject bonus = EngineHost.Live().First(go => go.GetComponent<CollectibleSpeed>() != null && Layer(go) == "reward1");
        RunUntil(() => bonus.transform.position.x - Player.transform.position.x < 1, 1000);
        float speed = Player.GetComponent<Rigidbody2D>().velocity.x;
        RunUntil(() => bonus == null, 5);
        Run();
        Assert.Equal(1, Count("sound: speed"));
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x > speed + 0.015f);
        Assert.True(Player.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        // A hit during recovery ends the game, so staying in OnePlayerScene shows the speed bonus
        // ended the recovery.
        movement.TakeObstacle(ObstacleType.LowBarrier);
        Run();
        Assert.Equal("OnePlayerScene", Scene);
    }

    [Fact]
    public void ABulletDestroysABarrierOnItsRailAndTheMunitionRefills()
    {
        World(false, Assets.barriers);
        OnePlayer();
        Run(20);
        Key(KeyCode.E);
        Assert.Equal(1, Count("sound: shoot"));
        Shooter shooter = Player.GetComponent<Shooter>();
        // One shot takes the count from 3 to 2; it refills to 3 further on.
        Assert.Equal(2, shooter.munitionsLeft);
        GameObject bullet = Find("bullet(Clone)");
        // Compared to one decimal place, so the bullet starts about 0.8 ahead of the player, on
        // the player's own rail layer.
        Assert.Equal(Player.transform.position.x + 0.8f, bullet.transform.position.x, 1);
        Assert.Equal("player0rail1", Layer(bullet));
        GameObject barrier = EngineHost.Live().Single(go => go.name == "high barrier(Clone)" && Layer(go) == "rail1" && go.transform.position.x < 30);
        Run(49);
        // After 49 more steps the Munition2 gauge is about half full.
        Assert.Equal(0.5f, Get<UnityEngine.UI.Image>("Munition2").fillAmount, 1);
        RunUntil(() => shooter.munitionsLeft == 3, 60);

        RunUntil(() => barrier == null, 150);
        Assert.Equal(1, Count("sound: explosion"));
        GameObject explosion = Find("explosion(Clone)");
        Assert.Equal("rail1", Layer(explosion));
        Assert.Equal("smoke1", explosion.GetComponent<Renderer>().sortingLayerName);
        // The explosion object is gone within 51 steps of the barrier's destruction.
        Run(51);
        Assert.Null(Find("explosion(Clone)"));
    }

    [Fact]
    public void ReachingTheGoalWinsWithTheScore()
    {
        World(false);
        OnePlayer();
        GameManagerOne manager = GameManagerOne.Instance;
        RunUntil(() => Scene == "GameWonScene", 1600);
        Assert.True(manager.score > 0);
        Assert.Equal(manager.score, StaticClass.score);
        Assert.Equal("You won", Text("Title"));
    }

    [Fact]
    public void AWinAfterGamesLeftThroughThePauseMenuLoadsTheWonSceneOnce()
    {
        World(false);
        OnePlayer();
        Key(KeyCode.Escape);
        Click("Exit", "TwoPlayers", "Play", "Play");
        Assert.Equal("TwoPlayersScene", Scene);
        Key(KeyCode.Escape);
        Click("Exit", "OnePlayer", "Play", "Play");
        Assert.Equal("OnePlayerScene", Scene);
        int loads = 0;
        EngineHost.SceneLoaded += name => loads += name == "GameWonScene" ? 1 : 0;
        RunUntil(() => Scene == "GameWonScene", 1600);
        Run();
        // Exactly one load of GameWonScene is counted, so the games left earlier through Exit do
        // not load it as well.
        Assert.Equal(1, loads);
    }
}
