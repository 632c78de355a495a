/*
 * Builds each scene's content by hand. Setup resets the engine, makes the shared Assets and maps
 * every scene name to a builder that EngineHost runs on load. Builders create objects through
 * small helpers and assign each script's fields directly, giving objects the names that the
 * console commands look up. Every builder reads the static assets field, so Setup must run before
 * any scene loads, and all scenes share the same prefab and WorldParameters instances.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the assets, and one builder per scene name that src/ loads. Engine scenes are not
/// written; these builders make the objects that the scripts are given, with the names the commands use.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared by every builder and by Program.Edit; replaced on each Setup.
    /// </summary>
    public static Assets assets;

    /// <summary>
    /// A fresh engine with the assets made and every scene registered; no scene loaded yet.
    /// </summary>
    public static void Setup()
    {
        EngineHost.Reset();
        assets = new Assets();
        EngineHost.RegisterScene("StartScene", StartScene);
        EngineHost.RegisterScene("MenuSceneOnePlayer", MenuSceneOnePlayer);
        EngineHost.RegisterScene("MenuSceneTwoPlayers", MenuSceneTwoPlayers);
        EngineHost.RegisterScene("OnePlayerScene", OnePlayerScene);
        EngineHost.RegisterScene("TwoPlayersScene", TwoPlayersScene);
        // The two tutorials share one builder and so do the two end scenes, told apart only by the
        // argument.
        EngineHost.RegisterScene("TutorialScene", () => Tutorial(false));
        EngineHost.RegisterScene("TwoPlayersTutorialScene", () => Tutorial(true));
        EngineHost.RegisterScene("GameOverScene", () => EndScene(null));
        EngineHost.RegisterScene("GameWonScene", () => EndScene("You won"));
        EngineHost.RegisterScene("TransitionScene", TransitionScene);
        EngineHost.RegisterScene("LevelEditor", LevelEditor);
    }

    /// <summary>
    /// A null parent leaves the object at the root. x and y are local to the parent, and z is
    /// always 0.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static TextMeshProUGUI Text(string name, string text = "", Transform parent = null)
    {
        TextMeshProUGUI t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The click command finds a button by this name and makes it call onClick.
    /// </summary>
    static Button NewButton(string name, Action onClick, Transform parent = null)
    {
        Button b = Obj(name, parent).AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Character models are 2 by 2 placeholders with no collider, shown or hidden from the start by
    /// active.
    /// </summary>
    static GameObject Model(string name, bool active)
    {
        GameObject go = Assets.Prefab(name, 2, 2, null);
        go.SetActive(active);
        return go;
    }

    static void StartScene()
    {
        var sound = Obj("GlobalSound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<GlobalSound>().clickSound = assets.Sound("click");
        TextMeshProUGUI text = Text("PlayersText");
        // The same text object carries both StartMenu and HomeSelection, and each is given that
        // text as numberPlayers.
        text.gameObject.AddComponent<StartMenu>().numberPlayers = text;
        HomeSelection home = text.gameObject.AddComponent<HomeSelection>();
        home.numberPlayers = text;
        NewButton("OnePlayer", () => home.ChangeCountPlayer(1));
        NewButton("TwoPlayers", () => home.ChangeCountPlayer(2));
        NewButton("Play", home.LaunchGame);
    }

    /// <summary>
    /// MenuSelection with its info text and its buttons; returns the Tutorial button.
    /// </summary>
    static GameObject Menu(GameObject menu)
    {
        // Play, Home and Tutorial call MenuSelection on the menu object; only the Tutorial button
        // is returned, for the one-player menu to keep.
        MenuSelection selection = menu.AddComponent<MenuSelection>();
        selection.info = Text("InfoText");
        NewButton("Play", selection.PlayButton);
        NewButton("Home", selection.HomeButton);
        return NewButton("Tutorial", selection.TutoButton).gameObject;
    }

    static void MenuSceneOnePlayer()
    {
        var menu = Obj("Menu");
        MenuSelectionOnePlayer one = menu.AddComponent<MenuSelectionOnePlayer>();
        one.characterSelected = Text("CharacterText");
        // Both models start hidden.
        one.BearModel = Model("BearModel", false);
        one.RatModel = Model("RatModel", false);
        one.EventSystem = Obj("EventSystem").AddComponent<EventSystem>();
        one.BearButton = NewButton("Bear", () => one.SelectCharacter("Bear"));
        one.RatButton = NewButton("Rat", () => one.SelectCharacter("Rat"));
        // Only the one-player menu stores the Tutorial button; the two-player menu drops it.
        one.TutorialButton = Menu(menu);
    }

    static void MenuSceneTwoPlayers()
    {
        var menu = Obj("Menu");
        MenuSelectionTwoPlayers two = menu.AddComponent<MenuSelectionTwoPlayers>();
        // Player one starts as the bear and player two as the rat: only those two models are
        // active.
        two.BearModelPlayerOne = Model("BearModelP1", true);
        two.RatModelPlayerOne = Model("RatModelP1", false);
        two.BearModelPlayerTwo = Model("BearModelP2", false);
        two.RatModelPlayerTwo = Model("RatModelP2", true);
        NewButton("Invert", two.InvertCharacters);
        Menu(menu);
    }

    static void Particles(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<Renderer>();
    }

    /// <summary>
    /// A player at (0, 1), so that MovePlayerOnRail sets it on the rail.
    /// </summary>
    static GameObject NewPlayer(string name, GameObject camera)
    {
        GameObject go = Assets.Prefab(name, 1, 2, false);
        go.tag = "Player";
        go.transform.position = new Vector3(0, 1, 0);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        // The particle children are made in this order so that GetChild(0), (1) and (2) below find
        // heal, slide and shoot particles. Adding a child earlier would shift those indices.
        Particles("HealParticles", go.transform);
        Particles("SlideParticles", go.transform);
        Particles("ShootParticles", go.transform);
        Player player = go.AddComponent<Player>();
        player.healParticles = go.transform.GetChild(0).GetComponent<ParticleSystem>();
        player.deathSound = assets.Sound("death");
        // Movement reads the camera's CameraShake, so the camera must be built with NewCamera
        // before NewPlayer runs.
        PlayerMovement move = go.AddComponent<PlayerMovement>();
        (move.cameraShake, move.moveParams, move.slideParticles) = (camera.GetComponent<CameraShake>(), assets.moveParams, go.transform.GetChild(1).GetComponent<ParticleSystem>());
        (move.jumpSound, move.slideSound, move.changeRailSound, move.hitSound) = (assets.Sound("jump"), assets.Sound("slide"), assets.Sound("rail"), assets.Sound("hit"));
        // Fires the one bullet prefab from a SpawnPoint child at local (0.8, 0.5), with
        // bulletSpeed 10, reloadSpeed 50 and munitionsMax 3. SpawnPoint is made after the
        // particles, so indices 0 to 2 stay unchanged.
        Shooter shooter = go.AddComponent<Shooter>();
        (shooter.bulletPrefabs, shooter.shootSound, shooter.shootParticles) = (new[] { assets.bullet }, assets.Sound("shoot"), go.transform.GetChild(2).GetComponent<ParticleSystem>());
        (shooter.BulletSpawningPosition, shooter.bulletSpeed, shooter.reloadSpeed, shooter.munitionsMax) = (Obj("SpawnPoint", go.transform, 0.8f, 0.5f).transform, 10, 50, 3);
        return go;
    }

    static GameObject NewCamera()
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        // z -10 puts the camera in front of the objects at z 0 and the backgrounds at z 5 and 10.
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<Camera>();
        go.AddComponent<CameraShake>();
        go.AddComponent<CameraFollowX>();
        return go;
    }

    static void Hud(params GameObject[] players)
    {
        // The HUD has a GameMenu holding the score and one Munitions display per player, plus a
        // PauseMenu. PauseManager gets both menus, the Continue button and its own EventSystem.
        GameObject hud = Obj("HUD");
        PauseManager pause = hud.AddComponent<PauseManager>();
        pause.gameMenu = Obj("GameMenu", hud.transform);
        TextMeshProUGUI score = Text("Score", "", pause.gameMenu.transform);
        score.gameObject.AddComponent<DisplayDetails>().scoreText = score;
        foreach (GameObject player in players)
        {
            MunitionsDisplay display = Obj("Munitions", pause.gameMenu.transform).AddComponent<MunitionsDisplay>();
            display.shooter = player.GetComponent<Shooter>();
            // Three Image slots per display, matching the munitionsMax of 3 set in NewPlayer.
            display.munitionsObjects = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                display.munitionsObjects[i] = Obj("Munition" + i, display.transform).AddComponent<Image>();
            }
        }
        pause.pauseMenu = Obj("PauseMenu", hud.transform);
        pause.ContinueButton = NewButton("Continue", pause.Continue_Button, pause.pauseMenu.transform).gameObject;
        NewButton("Exit", pause.Exit_Button, pause.pauseMenu.transform);
        // Hidden only after its buttons exist, so the pause menu starts closed with its children
        // in place.
        pause.pauseMenu.SetActive(false);
        pause.EventSystem = Obj("EventSystem").AddComponent<EventSystem>();
    }

    static WorldGenerator World(GameObject go)
    {
        // Every scene that generates a world gets the same WorldParameters, goal and square from
        // assets.
        WorldGenerator world = go.AddComponent<WorldGenerator>();
        (world.config, world.gameWonCollider, world.squarePrefab) = (assets.world, assets.goal, assets.square);
        return world;
    }

    static void OnePlayerScene()
    {
        // The world generator and the game manager sit on the same GameManager object.
        GameObject manager = Obj("GameManager");
        World(manager);
        GameManagerOne one = manager.AddComponent<GameManagerOne>();
        // The camera is built first because NewPlayer reads its CameraShake.
        one.playCamera = NewCamera();
        one.player = NewPlayer("Player", one.playCamera);
        (one.gameWonEvent, one.bearAnimatorController, one.ratAnimatorController) = (assets.gameWon, assets.bear, assets.rat);
        (one.keyboarsBindings, one.controllerBindings) = (assets.keyboard0, assets.controller0);
        Hud(one.player);
        // The halo is given the player and the play camera, and has two child sprite renderers
        // whose materials are named HaloLight and Transparency.
        HaloEffectUpdater halo = Obj("Halo").AddComponent<HaloEffectUpdater>();
        (halo.player, halo.cam) = (one.player, one.playCamera.GetComponent<Camera>());
        halo.haloLightRenderer = Obj("HaloLight", halo.transform).AddComponent<SpriteRenderer>();
        halo.haloLightRenderer.sharedMaterial = new Material { name = "HaloLight" };
        halo.transparencyRenderer = Obj("Transparency", halo.transform).AddComponent<SpriteRenderer>();
        halo.transparencyRenderer.sharedMaterial = new Material { name = "Transparency" };
    }

    static void TwoPlayersScene()
    {
        GameObject manager = Obj("GameManager");
        World(manager);
        // Both players share one camera; bindings set 0 goes to player0 and set 1 to player1.
        GameManagerTwo two = manager.AddComponent<GameManagerTwo>();
        two.playCamera = NewCamera();
        (two.player0, two.player1) = (NewPlayer("Player0", two.playCamera), NewPlayer("Player1", two.playCamera));
        (two.gameWonEvent, two.bearAnimatorController, two.ratAnimatorController) = (assets.gameWon, assets.bear, assets.rat);
        (two.keyboarsBindings0, two.controllerBindings0) = (assets.keyboard0, assets.controller0);
        (two.keyboarsBindings1, two.controllerBindings1) = (assets.keyboard1, assets.controller1);
        two.reapparitionSound = assets.Sound("reappear");
        Hud(two.player0, two.player1);
    }

    /// <summary>
    /// A trigger 2x6 at y 2 of its layer.
    /// </summary>
    static GameObject Zone(string name, Transform layer, float x)
    {
        // 2 wide and 6 high centred at local y 2, so a zone spans y -1 to 5 on its layer.
        GameObject go = Obj(name, layer, x, 2);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        (box.size, box.isTrigger) = (new Vector2(2, 6), true);
        return go;
    }

    static GameObject Hint(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        return go;
    }

    static void Place(GameObject prefab, Transform layer, float x, float y)
    {
        // Instantiated at the origin under the layer, then given a local position, so x and y are
        // relative to the layer.
        UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity, layer).transform.localPosition = new Vector3(x, y, 0);
    }

    static void Tutorial(bool twoPlayers)
    {
        // Here the world generator is its own object, apart from the tutorial manager.
        World(Obj("WorldGenerator"));
        GameObject manager = Obj("GameManager");
        GameObject world = Obj("World");
        var layers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            layers[i] = Obj("Layer" + i);
            Zone("End", layers[i].transform, 60).AddComponent<EndTutorial>();
        }
        GameObject camera = NewCamera();
        if (!twoPlayers)
        {
            // Layer 1 holds the one-player course: a jump hint at x 8 before a low barrier at 14,
            // a shoot hint at 20 and a coin at 24.
            Transform layer1 = layers[1].transform;
            TutorialText jump = Zone("JumpHint", layer1, 8).AddComponent<TutorialText>();
            jump.text = Text("JumpText", "Jump over the barrier", jump.transform).gameObject;
            Place(assets.lowBarrier, layer1, 14, 0.5f);
            TutorialButton shoot = Zone("ShootHint", layer1, 20).AddComponent<TutorialButton>();
            (shoot.backgroundImageKeyboard, shoot.keyImageKeyboard) = (Hint("KeyboardBackground", shoot.transform), Hint("KeyboardKey", shoot.transform));
            (shoot.backgroundImageController, shoot.keyImageController) = (Hint("ControllerBackground", shoot.transform), Hint("ControllerKey", shoot.transform));
            shoot.text = Text("ShootText", "Shoot the barriers", shoot.transform).gameObject;
            Place(assets.coin, layer1, 24, 1);

            GameManagerTutorialOne one = manager.AddComponent<GameManagerTutorialOne>();
            (one.layersObjects, one.world, one.playCamera) = (layers, world, camera);
            one.player = NewPlayer("Player", camera);
            (one.bearAnimatorController, one.ratAnimatorController) = (assets.bear, assets.rat);
            (one.keyboarsBindings, one.controllerBindings) = (assets.keyboard0, assets.controller0);
            Hud(one.player);
            return;
        }
        // The two-player tutorial has one hint zone at x 10 on layer 2, with keyboard and
        // controller images for both players, and a low barrier on layer 0 at x 14.
        TutorialButtonTwoPlayers hint = Zone("Hint", layers[2].transform, 10).AddComponent<TutorialButtonTwoPlayers>();
        (hint.backgroundImageKeyboardP1, hint.keyImageKeyboardP1) = (Hint("KeyboardBackgroundP1", hint.transform), Hint("KeyboardKeyP1", hint.transform));
        (hint.backgroundImageControllerP1, hint.keyImageControllerP1) = (Hint("ControllerBackgroundP1", hint.transform), Hint("ControllerKeyP1", hint.transform));
        (hint.backgroundImageKeyboardP2, hint.keyImageKeyboardP2) = (Hint("KeyboardBackgroundP2", hint.transform), Hint("KeyboardKeyP2", hint.transform));
        (hint.backgroundImageControllerP2, hint.keyImageControllerP2) = (Hint("ControllerBackgroundP2", hint.transform), Hint("ControllerKeyP2", hint.transform));
        Place(assets.lowBarrier, layers[0].transform, 14, 0.5f);

        GameManagerTutorialTwo two = manager.AddComponent<GameManagerTutorialTwo>();
        (two.layersObjects, two.world, two.playCamera) = (layers, world, camera);
        (two.player0, two.player1) = (NewPlayer("Player0", camera), NewPlayer("Player1", camera));
        (two.bearAnimatorController, two.ratAnimatorController) = (assets.bear, assets.rat);
        (two.keyboarsBindings0, two.controllerBindings0) = (assets.keyboard0, assets.controller0);
        (two.keyboarsBindings1, two.controllerBindings1) = (assets.keyboard1, assets.controller1);
        Hud(two.player0, two.player1);
    }

    static void EndScene(string title)
    {
        GameOverScript end = Obj("GameOverScript").AddComponent<GameOverScript>();
        (end.scoreSound, end.scoreText, end.rollDuration) = (assets.Sound("score"), Text("Score"), 1);
        NewButton("Restart", end.Restart_Button);
        NewButton("Exit", end.Exit_Button);
        // GameOverScene passes null and gets no Title text; GameWonScene shows "You won".
        if (title != null)
        {
            Text("Title", title);
        }
    }

    static void TransitionScene()
    {
        MenuTransition transition = Obj("MenuTransition").AddComponent<MenuTransition>();
        NewButton("Play", transition.PlayButton);
        NewButton("Menu", transition.MenuButton);
    }

    /// <summary>
    /// The level editor's scene: a WorldGenerator previewing the Containers pattern, and a camera.
    /// </summary>
    static void LevelEditor()
    {
        // wp is the pattern that Program.Edit resizes and previews; the camera is not linked to
        // the generator.
        World(Obj("WorldGenerator")).wp = assets.containers;
        NewCamera();
    }
}
