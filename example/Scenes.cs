// The scenes of the example, which plays the engine's part: each builder creates the game's real
// components with the values a scene's inspector would give them, and placeholder art.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Host.Build once its scene loads. Every field set right after
/// AddComponent is therefore in place before the component's Awake and OnEnable run.
/// </summary>
public static class Scenes
{
    public const string ThisGame = "Heli Cargo Delivery";
    /// <summary>
    /// Set by Register and handed to the more-games loader when the game scene is built, so
    /// Register must run before any game scene loads.
    /// </summary>
    static string moreGamesUrl;

    /// <summary>A new start: clears the engine, starts the more-games server and registers the
    /// scenes "menu" (0), "level" (1) and "game" (2).</summary>
    public static void Register()
    {
        // Reset empties the scene list first, so registering again does not add duplicates. The
        // order of the Host.Scene calls that follow gives the indices used by LoadLevel with a
        // number.
        Host.Reset();
        moreGamesUrl = MoreGames.Server.Start();
        Host.Scene("menu", Menu);
        Host.Scene("level", Level);
        Host.Scene("game", Game);
    }

    /// <summary>Loads a scene, as the engine does at the end of a frame.</summary>
    public static void Open(string scene)
    {
        Application.LoadLevel(scene);
        // A zero-length frame moves no time forward, but it ends by performing the load just
        // requested.
        Host.Frame(0);
    }

    static void Menu()
    {
        Node("GEAnimSystem").AddComponent<GEAnimSystem>();
        Node("Menu").AddComponent<menu>();
        var options = Node("Options").AddComponent<Options>();
        var window = Node("OptionsWin", active: false);
        // Options keeps these fields private, so they are written by reflection, as the inspector
        // would write serialized fields.
        Set(options, "optionsWindow", window);
        Set(options, "karanlikWin", Node("DarkWin", active: false));
        Set(options, "howtoplayWin", Node("HowToPlayWin", active: false));
        // Both toggles are children of the inactive options window, so they stay hidden until that
        // window is shown.
        Set(options, "joysticToggle", Node("JoystickToggle", window).AddComponent<Toggle>());
        Set(options, "tiltToggle", Node("TiltToggle", window).AddComponent<Toggle>());
    }

    static void Level()
    {
        // Level buttons are named "1" to "5". Each starts not interactable and gets its own lock
        // node as a child, which its LockLevel component holds.
        for (int n = 1; n <= 5; n++)
        {
            var button = Node(n.ToString());
            button.AddComponent<Button>().interactable = false;
            button.AddComponent<LockLevel>().kilit = Node("Lock" + n, button);
        }
    }

    static void Game()
    {
        // Prefabs wait under an inactive holder, as assets do: only their clones take part.
        var prefabs = Node("Prefabs", active: false);
        // The cargo prefab holds one physical box with a rigidbody, a collider and the cargo
        // check.
        var cargo = Node("Cargo", prefabs);
        var box = Node("Box", cargo);
        box.AddComponent<Rigidbody>();
        box.AddComponent<BoxCollider>();
        box.AddComponent<KargoCheck>();
        var terrain = Node("Terrain", prefabs);
        // The ground's collider is centred 50 below the terrain root and is 100 tall, so its top
        // face lies at the root's height: -50 + 100 / 2 = 0.
        Node("Ground", terrain, 0, -50, 0).AddComponent<BoxCollider>().size = new Vector3(60, 100, 60);
        Node("HeliPos", terrain, 0, 1, 0).tag = "HeliPos";
        // A trigger 2 by 2 by 4 centred at (3, 1, 0). Relative to the terrain it spans x 2 to 4, y
        // 0 to 2 and z -2 to 2.
        var platform = Node("Platform", terrain, 3, 1, 0).AddComponent<BoxCollider>();
        platform.size = new Vector3(2, 2, 4);
        platform.isTrigger = true;
        platform.gameObject.AddComponent<PlatformCheck>().helicopterTag = "";

        // The helicopter is a root object, one unit up and 20 units back from the origin.
        var heli = Node("Helicopter", null, 0, 1, -20);
        heli.tag = "Helicopter";
        heli.AddComponent<Rigidbody>();
        heli.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        // The throttle slider is its own root node rather than a child of the helicopter.
        heli.AddComponent<GAircraft>().gazSlider = Node("GazSlider").AddComponent<Slider>();
        // The tag "TasimaTablasi" marks the cargo tray half a unit below the body.
        Node("Tray", heli, 0, -0.5f, 0).tag = "TasimaTablasi";
        var nose = Node("NoseLight", heli, 0, 0, 2);
        nose.AddComponent<Lamba>().noseLight = nose.AddComponent<Light>();
        Node("RotorTrail", heli, 0, 0.6f, 0).AddComponent<GTrail>().materialName = "Particles/Additive";
        // This trail's settings are written in its name. GAircraft splits the name on '_' and
        // compares keys whole, ignoring case. For example, the part "startWidth=0.4" answers the
        // key "startWidth" with 0.4, while the part "width=0.2" answers only the key "width". The
        // '/' in the material name is not a separator, so it stays "Particles/Additive".
        Node("tail_trail_width=0.2_startWidth=0.4_material=Diffuse_materialName=Particles/Additive", heli, 0, 0.3f, -3);
        // GAircraft's first node pass takes its body box from the children's positions. The skid
        // stretches that box to x = 1, and the tray and skid take it down to y = -0.5.
        Node("Skid", heli, 1, -0.5f, 0);

        var manager = Node("GameManager").AddComponent<GameManager>();
        manager.myhelikopter = heli;
        // The point where cargo is carried, one unit below the helicopter and moving with it.
        manager.cargoPosition = Node("CargoPos", heli, 0, -1, 0).transform;
        manager.KaranlikWin = Node("DarkWin", active: false);
        manager.gameOverWin = Node("GameOverWin", active: false);
        manager.pauseWin = Node("PauseWin", active: false);
        manager.oyunBittiWin = Node("WinWin", active: false);
        // The next-level button sits inside the win window, so it only shows with that window.
        Node("NextBtn", manager.oyunBittiWin).AddComponent<NextLevelCtrl>();
        manager.JoysticBtn = Node("JoystickBtn");
        manager.TimeValue = Node("TimeValue").AddComponent<Text>();
        manager.SpeedValue = Node("SpeedValue").AddComponent<Text>();
        manager.HeightValue = Node("HeightValue").AddComponent<Text>();
        manager.GroundValue = Node("GroundValue").AddComponent<Text>();
        manager.WindValue = Node("WindValue").AddComponent<Text>();
        // The title starts hidden, so its GEAnim gets Awake and Start only once something
        // activates it.
        var title = Node("LevelTitle", active: false);
        title.AddComponent<Text>();
        manager.levelText = title.AddComponent<GEAnim>();
        manager.skyBoxMat = Sky("SkyDay");
        var terrainPos = Node("TerrainPos").transform;
        // All five levels share the same cargo and terrain prefabs and differ only in time and
        // weather. Index 0 is a clear day at 90 s. Index 1 adds rain and lightning at 120 s. Index
        // 2 has rain and snow at 150 s. Index 3 is night at 180 s. Index 4 has all of them at
        // night with 200 s.
        manager.Levels = new GameManager.LevelsDesign[5];
        for (int i = 0; i < 5; i++)
            manager.Levels[i] = new GameManager.LevelsDesign
            {
                cargo = cargo, startTerrain = terrain, startTerrainPos = terrainPos,
                maxlevelTime = new[] { 90f, 120, 150, 180, 200 }[i],
                rain = i == 1 || i == 2 || i == 4, lightning = i == 1 || i == 4, snow = i == 2 || i == 4, night = i >= 3
            };

        var radio = Node("PilotSound").AddComponent<PilotSound>();
        // Mono clips at 44100 samples per second, so their lengths are 4, 15 and 30 seconds.
        foreach (var (clip, seconds) in new[] { ("radio_check", 4), ("wind_report", 15), ("tower_call", 30) })
            radio.myList.Add(AudioClip.Create(clip, seconds * 44100, 1, 44100, false));

        var camera = Node("Camera", null, 0, 4, -10);
        camera.AddComponent<camerarotate>();
        // The skybox gets the same Material object as the manager, not a copy.
        camera.AddComponent<Skybox>().material = manager.skyBoxMat;
        var weather = camera.AddComponent<WheatherCondition>();
        weather.rainGO = Node("Rain", camera, active: false);
        weather.snowGO = Node("Snow", camera, active: false);
        weather.lightningGO = Node("Lightning", camera, active: false);
        weather.farGO = Node("FarObjects", camera, active: false);
        weather.sunLight = Node("Sun").AddComponent<Light>();
        weather.skyrain = Sky("SkyRain");
        weather.skysnow = Sky("SkySnow");
        weather.skynight = Sky("SkyNight");

        var more = Node("MoreGamesBtn");
        more.AddComponent<RawImage>();
        more.AddComponent<Button>().interactable = false;
        Node("MoreGamesTitle", more).AddComponent<Text>();
        var links = more.AddComponent<LoadXML>();
        links.thisGameName = ThisGame;
        links.url = moreGamesUrl;
        links.RecomendedGames = new List<LoadXML.moreGamesLnks>();
        links.GeAnimPanel = Node("MoreGamesPanel", active: false).AddComponent<GEAnim>();

        // A separate body 50 units away on x, for the tilt test, so it does not touch the terrain
        // or the helicopter.
        var tiltBody = Node("TiltBody", null, 50, 5, 0);
        tiltBody.AddComponent<Rigidbody>();
        tiltBody.AddComponent<test>();
    }

    static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var node = new GameObject(name);
        // The parent is set before localPosition, so the given coordinates are relative to that
        // parent. A null parent makes the node a scene root.
        node.transform.parent = parent ? parent.transform : null;
        node.transform.localPosition = new Vector3(x, y, z);
        // Deactivating a node also hides all its children, which is how the prefab holder keeps
        // its contents out of play.
        node.SetActive(active);
        return node;
    }

    /// <summary>
    /// The name lets "show" print which sky a component holds.
    /// </summary>
    static Material Sky(string name) => new Material(Shader.Find("Skybox/6 Sided")) { name = name };

    /// <summary>
    /// Reaches only private instance fields. If the name matches no field, GetField gives null and
    /// the call throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
