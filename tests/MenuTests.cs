/*
 * Drives the menu scenes through button clicks and checks the texts, scenes, models and sounds
 * that follow: the player-count choice on the start menu, the character lock that gates Play and
 * Tutorial in the one-player menu, the Bear-against-Rat pairing and its inversion in the
 * two-player menu, and the bindings player one gets when a pad is plugged in first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void StartMenuChoosesThePlayerCountAndTheClickSoundOutlivesTheScene()
    {
        Assert.Equal("1 player mode selected by default", Text("PlayersText"));
        Click("TwoPlayers");
        Assert.Equal("2 players mode selected", Text("PlayersText"));
        Assert.Equal(1, Count("sound: click"));
        Click("Play");
        Assert.Equal("MenuSceneTwoPlayers", Scene);
        // Home leads back to a start menu where the one-player default holds again, so this Play
        // opens the one-player menu.
        Click("Home", "Play");
        Assert.Equal("MenuSceneOnePlayer", Scene);
        Assert.Equal(5, Count("sound: click"));
    }

    [Fact]
    public void OnePlayerMenuLocksACharacterBeforePlay()
    {
        Click("Play", "Play");
        Assert.Equal("Please lock character before playing the game", Text("InfoText"));
        Assert.Equal("MenuSceneOnePlayer", Scene);
        Click("Bear");
        Assert.Equal("Bear selected", Text("CharacterText"));
        Assert.NotNull(Find("BearModel"));
        Assert.Null(Find("RatModel"));
        Assert.False(Get<Button>("Bear").interactable);
        Click("Play");
        Assert.Equal("OnePlayerScene", Scene);
    }

    [Fact]
    public void TutorialNeedsTheLockTooAndHomeForgetsIt()
    {
        Click("Play", "Tutorial");
        Assert.Equal("Please lock character before entering the tutorial", Text("InfoText"));
        Click("Bear", "Rat");
        Assert.Equal("Rat selected", Text("CharacterText"));
        Assert.Null(Find("BearModel"));
        Assert.True(Get<Button>("Bear").interactable);
        // After going back through Home and into the menu again, the earlier Rat lock is gone and
        // Play is refused once more.
        Click("Home", "Play", "Play");
        Assert.Equal("MenuSceneOnePlayer", Scene);
        Click("Rat", "Tutorial");
        Assert.Equal("TutorialScene", Scene);
    }

    [Fact]
    public void TwoPlayersMenuStartsBearAgainstRatAndInverts()
    {
        Click("TwoPlayers", "Play");
        Run();
        Assert.NotNull(Find("BearModelP1"));
        Assert.NotNull(Find("RatModelP2"));
        Assert.Null(Find("RatModelP1"));
        Click("Invert");
        Assert.NotNull(Find("RatModelP1"));
        Assert.NotNull(Find("BearModelP2"));
        Assert.Null(Find("BearModelP1"));
        Click("Play");
        Run();
        Assert.Equal("TwoPlayersScene", Scene);
        // The inverted order carries into the game: Player0 gets the rat controller and Player1
        // the bear.
        Assert.Same(Assets.rat, Get<Animator>("Player0").runtimeAnimatorController);
        Assert.Same(Assets.bear, Get<Animator>("Player1").runtimeAnimatorController);
    }

    [Fact]
    public void APluggedInPadGivesPlayerOneTheControllerBindings()
    {
        EngineHost.PlugPad("Gamepad");
        OnePlayer();
        Assert.Same(Assets.controller0, Get<PlayerMovement>("Player").bindings);
        Run(15);
        Key(KeyCode.Joystick1Button0);
        Run();
        Assert.Equal(1, Count("sound: jump"));
        // The axis value -1 moves the player from the rail it starts on, rail 1, down to rail 0.
        EngineHost.SetAxis("ChangeRail0", -1);
        Run(2);
        Assert.Equal("player0rail0", Layer(Find("Player")));
    }
}
