/*
 * Creates in code the objects that the menu and game scenes hold. Build creates each object
 * inactive, adds and fills its component, then activates it. BuildMenu and BuildGame each start
 * with Common and then add the controllers that the game scripts find through their instance
 * properties. The static constructor registers BuildMenu as the "Menu" scene in the engine. The
 * traffic list and nightLight stay reachable so that Program can list and move the AI cars and
 * report the light.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Builds in code what the menu scene and the game scene would hold, with blank placeholder art.
public static class Scenes
{
    /// <summary>
    /// Cleared in BuildGame before its four cars are added, so it holds only the cars of the latest
    /// game build.
    /// </summary>
    public static readonly List<AIController> traffic = new List<AIController>();
    /// <summary>
    /// Stays null until BuildGame has run once.
    /// </summary>
    public static LightActive nightLight;

    /// <summary>
    /// The static constructor runs on first use of Scenes, which is the BuildMenu call in Main, so
    /// "Menu" is registered before any command can load it.
    /// </summary>
    static Scenes()
    {
        Engine.scenes["Menu"] = BuildMenu;
    }

    public static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing worldPositionStays false makes later localPosition values relative to the
        // parent. A null parent makes a root object.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The object stays inactive while setup fills its fields, so it becomes active only once those
    /// fields are set. For example, AIController.Awake caches the transform and
    /// GameController.OnEnable subscribes to input events.
    /// </summary>
    public static T Build<T>(string name, Transform parent, Action<T> setup) where T : Component
    {
        GameObject go = Make(name, parent, false);
        T component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// Creates one empty clip per name, in order. Given the AudioType names, clip i lines up with
    /// AudioType value i.
    /// </summary>
    private static AudioClip[] Clips(IEnumerable<string> names)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string name in names)
            clips.Add(new AudioClip { name = name });
        return clips.ToArray();
    }

    /// <summary>
    /// Adds count separate AudioSource components to the same object.
    /// </summary>
    private static AudioSource[] Sources(GameObject go, int count)
    {
        AudioSource[] sources = new AudioSource[count];
        for (int i = 0; i < count; i++)
            sources[i] = go.AddComponent<AudioSource>();
        return sources;
    }

    /// <summary>
    /// DataController and the menu sound controller are built in both scenes. The menu sound
    /// controller gets three pooled sources.
    /// </summary>
    private static void Common()
    {
        Build<DataController>("DataController", null, d => { });
        Build<MenuSoundController>("MenuSound", null, s =>
        {
            s.clips = Clips(Enum.GetNames(typeof(AudioType)));
            s.pool = Sources(s.gameObject, 3);
        });
    }

    public static void BuildMenu()
    {
        Common();
        // CenterBG and the level container start active, while the garage and mode-select
        // containers start hidden, so the first report lists "levels centerbg".
        Build<SharedMenusController>("SharedMenus", null, s => s.centerBGGO = Make("CenterBG", s.transform));
        Build<GarageController>("Garage", null, g => g.containerGO = Make("Container", g.transform, false));
        Build<ModeSelectController>("ModeSelect", null, m => m.containerGO = Make("Container", m.transform, false));
        Build<newAbCarMag>("newAbCarMag", null, m => m.levels.Add(new LevelData { id = "citynight" }));
        Build<LevelMenuController>("LevelMenu", null, menu =>
        {
            menu.containerGO = Make("Container", menu.transform);
            menu.LevelPanelList = Make("LevelPanelList", menu.containerGO.transform).transform;
            menu.LevelPanelList.gameObject.AddComponent<GridAndLoop>();
            for (int i = 0; i < 8; i++)
            {
                // These children are the ones Show reads: "Name" holds the level name, and
                // "Download" is shown as [locked] when active. Download, Updating and Release all
                // start inactive.
                Build<LevelItem>("LevelItem" + i, menu.LevelPanelList, item =>
                {
                    item.leveltex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    Make("img", item.transform).AddComponent<RawImage>();
                    Make("Tips", item.transform);
                    Make("Name", item.transform).AddComponent<Text>();
                    item.Download = Make("Download", item.transform, false);
                    Make("Text", item.Download.transform).AddComponent<Text>();
                    item.Updating = Make("Updating", item.transform, false);
                    item.Release = Make("Release", item.transform, false);
                });
            }
        });
    }

    private static Collider Box(GameObject go, Vector3 size, string layer)
    {
        // The layer is set from its name on the object itself, so the name carries to whatever
        // code checks the collider's object.
        go.layer = LayerMask.NameToLayer(layer);
        Collider collider = go.AddComponent<Collider>();
        collider.size = size;
        return collider;
    }

    private static GameObject Placed(string name, Transform parent, Vector3 position)
    {
        GameObject go = Make(name, parent);
        // With a null parent, the local position is the world position.
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Each traffic car gets four named boxes around it. Front and back sit at z ±2.2, matching
    /// halfLength, and left and right sit at x ±1.
    /// </summary>
    private static void Traffic(string name, Vector3 position, float speed, bool sameDirection)
    {
        traffic.Add(Build<AIController>(name, null, ai =>
        {
            ai.transform.position = position;
            ai.speed = speed;
            ai.isSameDirection = sameDirection;
            ai.halfLength = 2.2f;
            ai.stopLightsGO = Make("stop_lights", ai.transform, false);
            ai.headLightsGO = Make("head_lights", ai.transform, false);
            Box(Placed("AI_FRONT", ai.transform, new Vector3(0f, 0f, 2.2f)), new Vector3(1.8f, 1.5f, 0.6f), "AI_FRONT");
            Box(Placed("AI_BACK", ai.transform, new Vector3(0f, 0f, -2.2f)), new Vector3(1.8f, 1.5f, 0.6f), "AI_BACK");
            Box(Placed("AI_LEFT", ai.transform, new Vector3(-1f, 0f, 0f)), new Vector3(0.4f, 1.5f, 4f), "AI_LEFT");
            Box(Placed("AI_RIGHT", ai.transform, new Vector3(1f, 0f, 0f)), new Vector3(0.4f, 1.5f, 4f), "AI_RIGHT");
        }));
    }

    private static LevelTile Tile(string name, Transform parent, int type, int[] next, int minRepeat, int maxRepeat)
    {
        return Build<LevelTile>(name, parent, tile =>
        {
            tile.tileType = type;
            tile.nextTileTypes = next;
            tile.minRepeat = minRepeat;
            tile.maxRepeat = maxRepeat;
            tile.tileGround = Make("ground", tile.transform).AddComponent<MeshFilter>();
            // The ground mesh bounds make each tile 16 wide and 50 long.
            tile.tileGround.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(16f, 0f, 50f)) };
            // New tiles are parked far behind the start, at z -2000, until they are placed.
            tile.transform.position = new Vector3(0f, -0.01f, -2000f);
        });
    }

    /// <summary>
    /// Builds the game scene in this order: shared controllers, sound, in-game UI, the game
    /// controller, camera, input, car parts, the car, level tiles, traffic, the two trigger zones
    /// and the night light.
    /// </summary>
    public static void BuildGame()
    {
        Common();
        Build<SoundController>("Sound", null, s =>
        {
            s.clips = Clips(Enum.GetNames(typeof(AudioType)));
            s.engineClips = Clips(new[] { "engine0", "engine1" });
            // Four pooled sources plus dedicated engine and brake sources.
            s.pool = Sources(s.gameObject, 4);
            s.engineSource = s.gameObject.AddComponent<AudioSource>();
            s.brakeSource = s.gameObject.AddComponent<AudioSource>();
            s.brakeSource.clip = new AudioClip { name = "brake" };
        });
        Build<InGameController>("InGame", null, g =>
        {
            g.brokenGlassLeftGO = Make("BrokenGlassLeft", g.transform, false);
            g.brokenGlassRightGO = Make("BrokenGlassRight", g.transform, false);
        });
        Build<GameController>("Game", null, g => g.crashParticle = Make("CrashParticle", g.transform).AddComponent<ParticleSystem>());
        // The three entries are indexed by the int value of CameraMode, so their order must follow
        // TOP, HOOD, BACK.
        Build<CameraController>("Camera", null, c => c.cameraSettings = new[]
        {
            new CameraSettings { offsetY = 12f, offsetZ = -8f },
            new CameraSettings { offsetY = 1.2f, offsetZ = 0.6f },
            new CameraSettings { offsetY = 3f, offsetZ = -6f }
        });
        Build<InputController>("Input", null, input =>
        {
            input.pauseButtonGO = Make("PauseButton", input.transform);
            input.steeringWheelCameraGO = Make("SteeringWheelCamera", input.transform, false);
            List<ControlModeMapping> mappings = new List<ControlModeMapping>();
            // One mapping is made per ControlMode and AccelerationMode pair, 4 × 2 = 8 in all,
            // each with its own root object such as "BUTTONS_AUTO".
            foreach (ControlMode control in Enum.GetValues(typeof(ControlMode)))
            {
                foreach (AccelerationMode acceleration in Enum.GetValues(typeof(AccelerationMode)))
                {
                    GameObject root = Make(control + "_" + acceleration, input.transform);
                    mappings.Add(new ControlModeMapping
                    {
                        controlMode = control,
                        accelerationMode = acceleration,
                        rootGO = root,
                        gasSprite = Make("Gas", root.transform).AddComponent<Image>(),
                        brakeSprite = Make("Brake", root.transform).AddComponent<Image>(),
                        slowMotionBGGO = Make("SlowMotionBG", root.transform),
                        slowMotionFGGO = Make("SlowMotionFG", root.transform),
                        slowMotionClickArea = Make("SlowMotionClickArea", root.transform)
                    });
                    // The last list entry is the mapping built in this iteration; its foreground
                    // object gets an Image component.
                    mappings[mappings.Count - 1].slowMotionFGGO.AddComponent<Image>();
                }
            }
            input.controlModeMappings = mappings.ToArray();
        });
        Build<CarSelect>("CarSelect", null, c =>
        {
            c.Decals_cartexture = new Texture[] { new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "decal0" }, new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "decal1" } };
            c.Tiers_Prefab = new[] { Make("tire0", c.transform), Make("tire1", c.transform) };
            foreach (GameObject tire in c.Tiers_Prefab)
                tire.AddComponent<MeshRenderer>();
        });
        Build<PlateRenderer>("Plate", null, p => { });
        CarController car = Build<CarController>("Car", null, c =>
        {
            // "hatchback" matches the first car in ApplicationController's table.
            c.model = "hatchback";
            c.halfWidth = 1f;
            c.halfLength = 2.2f;
            c.bodyShader = new Shader { name = "body" };
            c.bodyWithDecalShader = new Shader { name = "body_decal" };
            c.muzzleParticleSystems = new ParticleSystem[0];
            c.gameObject.AddComponent<MeshRenderer>();
            c.gameObject.AddComponent<GameFlareController>();
            // The car's collider is 2 × 1.5 × 4.4, twice halfWidth 1 and halfLength 2.2.
            Box(c.gameObject, new Vector3(2f, 1.5f, 4.4f), "PLAYER");
            c.GearInstrument = Make("GearInstrument", c.transform).transform;
            c.SpeedInstrument = Make("SpeedInstrument", c.transform).transform;
            c.SteerWheel = Make("SteerWheel", c.transform).transform;
            c.tireContainers = new Transform[4];
            string[] tires = { "front_left", "front_right", "back_left", "back_right" };
            for (int i = 0; i < 4; i++)
                c.tireContainers[i] = Placed("tire_" + tires[i], c.transform, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.35f, i < 2 ? 1.4f : -1.4f)).transform;
            c.lightProbeAnchor = c.transform;
        });
        // Tires are set after Build returns, so the car object is already active.
        car.setTires(new CarTire { folder = "0" });
        Build<LevelController>("Level", null, level =>
        {
            level.activeTiles = new List<LevelTile>();
            level.usableTiles = new List<LevelTile>();
            level.hsvSettings = new HSVSettings();
            // A straight (type 0) may be followed by type 0 or 1 and repeats 1 to 3 times. A
            // bridge (type 1) may be followed only by type 0 and repeats 1 to 2 times.
            Tile("straight", level.transform, 0, new[] { 0, 1 }, 1, 3);
            Tile("bridge", level.transform, 1, new[] { 0 }, 1, 2);
        });
        traffic.Clear();
        Traffic("Traffic1", new Vector3(0f, 0f, 20f), 30f, true);
        Traffic("Traffic2", new Vector3(4f, 0f, 160f), 30f, true);
        // Traffic3 is the only oncoming car: it sits at x -4 and drives at 50 against the player's
        // direction.
        Traffic("Traffic3", new Vector3(-4f, 0f, 240f), 50f, false);
        Traffic("Traffic4", new Vector3(4f, 0f, 420f), 30f, true);
        Box(Placed("ExtraTimeRoad", null, new Vector3(0f, 0f, 320f)), new Vector3(16f, 2f, 40f), "EXTRA_TIME");
        // The dark zone sits at z 420, where Traffic4 starts, and carries the lightProbeTrigger
        // component.
        Box(Placed("DarkZone", null, new Vector3(0f, 0f, 420f)), new Vector3(16f, 4f, 60f), "Default").gameObject.AddComponent<lightProbeTrigger>();
        // The night light's Light child starts inactive, so "nightlight" shows only after
        // something activates it.
        nightLight = Build<LightActive>("NightLight", null, l => l.light = Make("Light", l.transform, false));
    }
}
