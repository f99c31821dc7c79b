// The example plays Unity's part: it builds the objects of each scene from the game's classes, runs
// frames, and turns typed commands into a player's taps and the on-screen joysticks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Builds each scene's objects from the game's classes, drives frames, and turns text commands into
/// taps, key presses, joystick axes and screen dumps; sceneLoaded is its only mutable state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each RunFrame step advances the clock by 0.02 s times Time.timeScale; "wait 1" rounds 1 /
    /// 0.02 to 50 frames.
    /// </summary>
    const float FrameTime = 0.02f;
    /// <summary>
    /// The terrain goes on this layer, and the crane's mask 1 &lt;&lt; 8 = 256 has only bit 8 set,
    /// so Physics.Raycast's bit test with that mask meets only the terrain.
    /// </summary>
    const int TerrainLayer = 8;
    /// <summary>How many missions each of the level's 3 bridges has, for the menu's medals.</summary>
    static readonly int[] MissionsPerBridge = { 2, 2, 1 };
    /// <summary>
    /// Set by the SceneLoader callback and cleared by RunFrame, so RunFrame can tell that a frame
    /// ended by building a new scene.
    /// </summary>
    static bool sceneLoaded;

    /// <summary>
    /// The first argument picks the menu variant, "menu" by default; then each line of standard
    /// input is one command, until input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "menu");
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    /// <summary>Loads scene 0, the main menu in the variant named (menu, shop or golden), and runs its first frame.</summary>
    public static void Start(string menu)
    {
        // Makes float.Parse accept "0.5" and makes vectors and numbers print with a dot, whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The closure captures menu, so every later load of scene 0 rebuilds the same variant;
        // index 1 builds the level, and any other index also falls through to a menu variant.
        Engine.SceneLoader = index =>
        {
            sceneLoaded = true;
            if (index == 1) Level();
            else if (menu == "shop") Shop();
            else if (menu == "golden") Golden();
            else Menu();
        };
        // LoadScene only records the index; the objects are built at the end of the first
        // Engine.Frame below, and RunFrame then runs their Awake and Start in a second frame.
        SceneManager.LoadScene(0);
        RunFrame();
    }

    /// <summary>Runs a frame, and the new scene's first frame where it loaded one.</summary>
    static void RunFrame()
    {
        // Cleared first so a flag left from an earlier load cannot cause an extra frame.
        sceneLoaded = false;
        Engine.Frame(FrameTime);
        // Without this second frame, a new scene's behaviours would not Awake or Start until the
        // next command.
        if (sceneLoaded) Engine.Frame(FrameTime);
    }

    /// <summary>Echoes a command, carries it out, prints and returns what it brings, then runs one frame.</summary>
    public static string Run(string line)
    {
        // Echoing the command keeps each answer next to its command in the transcript.
        Console.WriteLine("> " + line);
        string said;
        // RemoveEmptyEntries tolerates repeated spaces; an empty line gives an empty array, which
        // Command answers with "unknown command: ".
        try { said = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
        catch (Exception e) { said = (e.InnerException ?? e).Message + "\n"; }
        Console.Write(said);
        // A frame runs after every command, failed ones included, so each command costs one frame
        // of game time.
        RunFrame();
        return said;
    }

    static string Command(string[] w)
    {
        switch (w.Length == 0 ? "" : w[0])
        {
            // "call Object Method [arg]" stands for a button tap, with at most one argument.
            case "call": return Call(w[1], w[2], w.Length > 3 ? w[3] : null);
            // The name must match a KeyCode member exactly, such as "P"; GetKeyDown sees the key
            // during the RunFrame that Run calls next.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(w[1])); return "";
            // The value stays in force until the same axis is set again, like a held joystick.
            case "axis": CrossPlatformInputManager.SetAxis(w[1], float.Parse(w[2])); return "";
            // Sets the world position; Find reaches inactive objects too, unlike GameObject.Find.
            case "move": Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); return "";
            case "wait":
                // The seconds become whole frames, for example "wait 0.5" gives 25 frames, and Run
                // adds one more frame afterwards.
                for (int i = (int)Math.Round(float.Parse(w[1]) / FrameTime); i > 0; i--) RunFrame();
                return "";
            // With a name it describes that object; without one it lists what the screen shows.
            case "show": return w.Length > 1 ? Show(Find(w[1])) : Screen();
            default: return "unknown command: " + string.Join(" ", w) + "\n";
        }
    }

    /// <summary>A button's tap: the public method of a behaviour on the named active object.</summary>
    static string Call(string objectName, string methodName, string arg)
    {
        // GameObject.Find only sees active objects, so only buttons on screen can be tapped.
        GameObject go = GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);
        // Tries the behaviours of that object in component order; the first one that has a
        // matching method takes the call.
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject == go))
        {
            // GetMethods yields public methods only, inherited ones included; the method must have
            // no parameters when there is no argument and exactly one when there is, and the first
            // such overload wins.
            MethodInfo method = b.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (method == null) continue;
            Type type = arg == null ? null : method.GetParameters()[0].ParameterType;
            // int and float arguments are parsed from the text; for any other parameter type the
            // text names an object (active or not), and that object's component of that type is
            // passed.
            object value = type == typeof(int) ? int.Parse(arg) : type == typeof(float) ? float.Parse(arg) : type == null ? null : Find(arg).GetComponent(type);
            method.Invoke(b, type == null ? new object[0] : new[] { value });
            return "";
        }
        // Reached when none of the object's behaviours has a public method of that name and
        // parameter count.
        throw new ArgumentException(objectName + " has no " + methodName);
    }

    /// <summary>
    /// Searches every object, inactive ones included, and returns the first with that name in
    /// creation order.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);

    /// <summary>What the screen shows: each active Text and Image.</summary>
    static string Screen()
    {
        var s = new StringBuilder();
        // Inactive objects are skipped, so Text and Image on hidden panels do not appear; Text
        // lines come first, then Image lines.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) s.AppendLine(t.name + ": " + t.text);
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
            s.AppendLine(i.name + ": " + (i.sprite == null ? "no sprite" : i.sprite.name) + ", " + i.fillAmount.ToString("0.###") + ", " + i.color);
        return s.ToString();
    }

    static string Show(GameObject go)
    {
        string s = go.name + ": " + (go.activeInHierarchy ? "active" : "inactive") + ", at " + go.transform.position + ", rotation " + go.transform.eulerAngles;
        // Lists the material names slot by slot, so a colour swap shows up as a changed name.
        if (go.GetComponent<Renderer>() is Renderer r) s += ", materials " + string.Join(" ", r.materials.Select(m => m.name));
        if (go.GetComponent<Camera>() is Camera c) s += ", field of view " + c.fieldOfView;
        return s + "\n";
    }

    /// <summary>
    /// The parent is set first; because the parent setter keeps the world pose, the following local
    /// position and rotation make x, y and z relative to the parent. Activity is applied last.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        // Without this reset, a child of a rotated parent would keep the world rotation and so get
        // a counter-rotated local rotation, for example under the jib base pitched by -10°.
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true) where T : Component, new() =>
        Make(name, parent, x, y, z, active).AddComponent<T>();

    /// <summary>
    /// Calls make with 0 to count - 1 in order, so names built from the index are distinct, for
    /// example Bars0 and Bars1.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    /// <summary>
    /// An asset is only a named object; its name is what Show and Screen print.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// Material names fill the slots in order, so Body, Glass and Tyres become slots 0, 1 and 2;
    /// ColorizeVehicle swaps slot MaterialIndex, which defaults to 0 (Body).
    /// </summary>
    static Renderer Paint(GameObject go, params string[] materials)
    {
        Renderer rend = go.AddComponent<Renderer>();
        rend.materials = materials.Select(Asset<Material>).ToArray();
        return rend;
    }

    /// <summary>A box of that size that takes part in triggers.</summary>
    static GameObject Solid(GameObject go, float x, float y, float z)
    {
        // The stub's bounds are the position plus or minus half the lossy scale, so the scale is
        // the box size; the terrain, at y -0.5 and 1 high, has its top at y 0.
        go.transform.localScale = new Vector3(x, y, z);
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>
    /// Four colour materials per vehicle, for example TruckColour0 to TruckColour3; a stored colour
    /// index must therefore lie between 0 and 3.
    /// </summary>
    static Material[] Colours(string vehicle) => Many(4, i => Asset<Material>(vehicle + "Colour" + i));

    static void Menu()
    {
        MenuManager mm = Make<MenuManager>("MenuManager");
        mm.MoneyText = Make<Text>("MoneyText");
        mm.Bars = Many(2, i => Make<Image>("Bars" + i));
        mm.ButtonBuyUpgrades = Many(2, i => Make("ButtonBuyUpgrades" + i));
        mm.UpgradeCostIcon = Many(2, i => Make("UpgradeCostIcon" + i));
        mm.UpgradeCostText = Many(2, i => Make<Text>("UpgradeCostText" + i));
        // AddComponent<RectTransform> replaces the new object's Transform but keeps its parent, so
        // button i sits under its slot at x = i * 10, for example button 3 at x 30.
        mm.ButtonBuyColor = Many(8, i => Make<RectTransform>("ButtonBuyColor" + i, Make("ColorSlot" + i, null, i * 10)).gameObject);
        mm.ColorMarks = Many(2, i => Make<RectTransform>("ColorMarks" + i));
        foreach (string name in new[] { "Truck", "Crane" })
        {
            ColorizeVehicle vehicle = Make<ColorizeVehicle>(name);
            // The ID goes into the PlayerPrefs key "selectedcolor_vehicle_id=" + ID, so the truck
            // reads key ...=0 and the crane ...=1.
            vehicle.VehicleID = name == "Truck" ? 0 : 1;
            vehicle.rend = Paint(vehicle.gameObject, "Body", "Glass", "Tyres");
            vehicle.availableMaterials = Colours(name);
        }
        mm.MapPanel = Make("MapPanel");
        mm.bridgeSprites = Many(3, i =>
        {
            BridgeSprites bridge = Make<BridgeSprites>("bridgeSprites" + i, mm.MapPanel);
            bridge.image = bridge.gameObject.AddComponent<Image>();
            // Sprites named after the BridgeStatus members in declaration order, so SetStatus's
            // (int)status picks the matching one: CanBuy gives 0 and Available gives 3.
            bridge.sprites = Enum.GetNames<BridgeSprites.BridgeStatus>().Select(Asset<Sprite>).ToArray();
            return bridge;
        });
        mm.BridgeMedals = Many(3, i => Make<Image>("BridgeMedals" + i, mm.MapPanel));
        // One medal array per bridge, sized by its mission count: {2, 2, 1} gives arrays of length
        // 2, 2 and 1, as in the level's three bridges.
        mm.medals = MissionsPerBridge.Select(n => new MenuManager.Medals { MedalsInMission = new int[n] }).ToArray();
        mm.medalSprites = new[] { "finished", "silver", "gold" }.Select(Asset<Sprite>).ToArray();
        mm.MoneyPanel = Make("MoneyPanel");
        // Level panels start hidden.
        mm.LevelPanels = Many(3, i => Make("LevelPanels" + i, active: false));
    }

    static void Shop()
    {
        MainMenuECS shop = Make<MainMenuECS>("MainMenuECS");
        shop.Vehicles = new[] { "Truck", "Crane" }.Select(name =>
        {
            GameObject model = Make(name);
            // Red runs i / 3 and blue runs 1 - i / 3 while green stays 0.5; i = 1 gives (0.333,
            // 0.5, 0.667).
            return new MainMenuECS.Vehicle { Name = name, model = model, rend = Paint(model, "Body", "Glass", "Tyres"), availableMaterials = Colours(name), colors = Many(4, i => new Color(i / 3f, 0.5f, 1 - i / 3f)) };
        }).ToArray();
        shop.ButtonPreviousVehicle = Make("ButtonPreviousVehicle");
        shop.ButtonNextVehicle = Make("ButtonNextVehicle");
        shop.MoneyText = Make<Text>("MoneyText");
        shop.ButtonColor = Many(4, i => Make<Image>("ButtonColor" + i));
        // Each lock sits at x = i * 10, the same spacing as the menu's colour slots.
        shop.ColorLocks = Many(4, i => Make("ColorLocks" + i, null, i * 10));
        shop.RamkaSelectedColor = Make("RamkaSelectedColor");
    }

    static void Golden()
    {
        GoldenBridgeMenuManager golden = Make<GoldenBridgeMenuManager>("GoldenBridgeMenuManager");
        // Pictures 100 units apart on x: 0, 100 and 200.
        golden.bridgePictures = Many(3, i => Make<Image>("bridgePictures" + i, null, i * 100));
        golden.progressText = Make<Text>("progressText");
        golden.progressBar = Make<Image>("progressBar");
        golden.Arrow = Make<RectTransform>("Arrow");
        golden.LoadingPanel = Make("LoadingPanel", active: false);
    }

    /// <summary>A mission as Unity's serializer leaves it: every block and array there, if empty.</summary>
    static Mission NewMission(string name, Mission.MissionType type)
    {
        // Every mission block and both object arrays are filled, so MissionManager.Awake can read
        // them and loop over them without a null; the two arrays may share one empty array because
        // they are never written into.
        Mission mission = Make<Mission>(name);
        mission.missionType = type;
        mission.drivingMission = new Mission.DrivingMission();
        mission.constructionMission = new Mission.ConstructionMission();
        mission.cameraFlightMission = new Mission.CameraFlightMission();
        mission.activateTheseObjects = mission.deactivateTheseObjects = new GameObject[0];
        return mission;
    }

    /// <summary>A driving mission through checkpoints at truck height, starting 20 units before the first.</summary>
    static Mission Driving(string name, int index, GameManager gm, GameObject cargo, bool winCycle, params (float x, float z)[] checkPoints)
    {
        Mission mission = NewMission(name, Mission.MissionType.driving);
        // The first checkpoint at (0, -30) gives a start at (0, 0.75, -50); y 0.75 is half the
        // truck's 1.5 height, so the truck's box rests on the terrain top at y 0.
        mission.drivingMission.StartPoints = new[] { Make(name + "Start", null, checkPoints[0].x, 0.75f, checkPoints[0].z - 20).transform };
        mission.drivingMission.CheckPoints = checkPoints.Select((p, i) => Make(name + "CheckPoints" + i, null, p.x, 0.75f, p.z).transform).ToArray();
        mission.drivingMission.Cargo = cargo;
        // The index keeps pointer, fader and arrow names distinct between missions; the pointer
        // starts hidden at the first checkpoint, and MissionManager shows it through
        // activateTheseObjects.
        DrivingMissionTargetPointer pointer = Make<DrivingMissionTargetPointer>("DrivingMissionTargetPointer" + index, null, checkPoints[0].x, 0.75f, checkPoints[0].z, false);
        pointer.NeedWinCycle = winCycle;
        Fader fader = Make<Fader>("Fader" + index, active: false);
        fader.img = fader.gameObject.AddComponent<Image>();
        pointer.Fader = fader.gameObject;
        // The arrow hangs under TruckArrowGUI, which MissionManager's SetGUI shows only in driving
        // missions.
        LookAter arrow = Make<LookAter>("Arrow" + index, gm.TruckArrowGUI, active: false);
        arrow.Target = pointer.transform;
        mission.activateTheseObjects = new[] { pointer.gameObject, arrow.gameObject };
        return mission;
    }

    /// <summary>
    /// Traffic cars get the same 2 × 1.5 × 4 box as the truck, the "car" tag, a nav agent the
    /// engine moves straight toward its destination, and a rigid body.
    /// </summary>
    static Car Car(string name, GameObject parent, Car.BotType type, Vector3 position)
    {
        Car car = Make<Car>(name, parent, position.x, position.y, position.z);
        car.botType = type;
        car.gameObject.tag = "car";
        car.gameObject.AddComponent<NavMeshAgent>();
        car.gameObject.AddComponent<Rigidbody>();
        Solid(car.gameObject, 2, 1.5f, 4);
        return car;
    }

    static void Level()
    {
        GameManager gm = Make<GameManager>("GameManager");
        gm.WinPanel = Make("WinPanel", active: false);
        gm.moneyTextReward = Make<Text>("moneyTextReward", gm.WinPanel);
        gm.moneyTextTotal = Make<Text>("moneyTextTotal", gm.WinPanel);
        gm.Medals = Many(3, i => Make("Medals" + i, gm.WinPanel, active: false));
        gm.TruckGUI = Make("TruckGUI");
        gm.TruckArrowGUI = Make("TruckArrowGUI");
        gm.CraneGUI = Make("CraneGUI");
        gm.CommonGUI = Make("CommonGUI");
        gm.moneyText = Make<Text>("moneyText", gm.CommonGUI);
        gm.FlyingTextCraneReward = Make<Text>("FlyingTextCraneReward", active: false).gameObject;
        // Starts hidden at (0, 1, 17), the bridge parts' z; in a camera flight MissionManager
        // moves it to the flight target and shows it.
        gm.CameraFinal = Make<CameraFinal>("CameraFinal", null, 0, 1, 17, false).gameObject;
        // Local (0, 10, -30), facing along (0, -10, 30): from the camera that direction points
        // straight at the parent's origin.
        Make<Camera>("FinalCamera", gm.CameraFinal, 0, 10, -30).transform.localRotation = Quaternion.LookRotation(new Vector3(0, -10, 30));
        gm.ConstructingReward = 200;
        // A 1000 × 1 × 1000 box whose top face is at y 0, for the wheels and the crane's terrain
        // rays.
        GameObject terrain = Solid(Make("Terrain", null, 0, -0.5f, 0), 1000, 1, 1000);
        terrain.tag = "Terrain";
        terrain.layer = TerrainLayer;

        // Driving: the truck, two missions that end at the red flag, and the map.
        GameObject truck = Solid(Make("Truck"), 2, 1.5f, 4);
        truck.AddComponent<Rigidbody>();
        // Three checkpoints that end at (20, -10), where the red flag stands; the cargo rides
        // hidden one unit above the truck.
        Mission drive = Driving("DrivingMission", 0, gm, Make("Cargo", truck, 0, 1, 0, false), false, (0, -30), (20, -30), (20, -10));
        // A single checkpoint at the flag, no cargo, and the win cycle turned on.
        Mission lastDrive = Driving("LastDrivingMission", 1, gm, null, true, (20, -10));
        CanvasMap map = Make<CanvasMap>("CanvasMap", gm.TruckGUI);
        map.Map = Make<RectTransform>("Map", map.gameObject);
        map.Map.sizeDelta = new Vector2(200, 200);
        map.GreenFlagPoint = Make<RectTransform>("GreenFlagPoint", map.Map.gameObject);
        map.RedFlagPoint = Make<RectTransform>("RedFlagPoint", map.Map.gameObject);
        map.RedFlag = Make("RedFlag", null, 20, 0.75f, -10);
        // With both factors 1, world x and z map to map units one to one.
        map.kx = map.ky = 1;

        // Construction: two bridge parts, built from a spawn point in front of the crane.
        Mission build = NewMission("ConstructionMission", Mission.MissionType.construction);
        Mission.ConstructionMission site = build.constructionMission;
        site.CraneSpawnPoint = Make("CraneSpawnPoint").transform;
        // Parts appear 9 units in front of the crane's spawn point at the origin.
        site.PartsSpawnPoint = Make("PartsSpawnPoint", null, 0, 0, 9).transform;
        site.BridgeParts = Many(2, i =>
        {
            // Part i sits at x = -4 * i, so part 0 is at x 0 and part 1 at x -4, both at y 1 and z
            // 17, as 4 × 1 × 6 boxes.
            GameObject part = Solid(Make<ConstructionPiece>("BridgeParts" + i, null, -4 * i, 1, 17).gameObject, 4, 1, 6);
            Paint(part, "Concrete", "Steel");
            return part;
        });
        site.PieceMultiplier = 2;
        site.BargaSGruzom = Make("BargaSGruzom", active: false);
        site.BargaPosition = Make("BargaPosition", null, 10, 0, 5).transform;
        Make<Camera>("RedPartCamera", null, 0, 10, 0, false).gameObject.AddComponent<CameraAroundRedPart>();
        // Find reaches the still inactive camera, which GameObject.Find would miss; the
        // construction mission shows it.
        build.activateTheseObjects = new[] { Find("RedPartCamera") };
        // MissionManager.Awake hides both parts when the construction mission begins.
        build.deactivateTheseObjects = site.BridgeParts;
        ConstructionManager construction = Make<ConstructionManager>("ConstructionManager");
        construction.redMaterial = Asset<Material>("Red");
        LookAtterAxisGlobal pointer = Make<LookAtterAxisGlobal>("PiecePointer", active: false);
        pointer.GlobalAxis = Vector3.down;
        construction.PiecePointer = pointer.transform;

        // The crane: a jib that pitches between two dummies and extends between two more, with the
        // hook hanging between a high and a low dummy under the jib's tip.
        CarCraneControls crane = Make<CarCraneControls>("Crane", active: false);
        GameObject c = crane.gameObject;
        crane.DummyJibBase = Make("DummyJibBase", c, 0, 2, 0).transform;
        // The jib base starts at the low dummy's -10° pitch; the high dummy is -40°, so the jib
        // can tilt 30° further up.
        crane.DummyJibBase.localRotation = Quaternion.Euler(-10, 0, 0);
        crane.DummyJibBaseRotationHigh = Make("DummyJibBaseRotationHigh", c, 0, 2, 0).transform;
        crane.DummyJibBaseRotationHigh.localRotation = Quaternion.Euler(-40, 0, 0);
        crane.DummyJibBaseRotationLow = Make("DummyJibBaseRotationLow", c, 0, 2, 0).transform;
        crane.DummyJibBaseRotationLow.localRotation = Quaternion.Euler(-10, 0, 0);
        GameObject jibBase = crane.DummyJibBase.gameObject;
        crane.DummyJibClose = Make("DummyJibClose", jibBase, 0, 0, 4).transform;
        // Along the jib, the close dummy is 4 units out and the far one 12.
        crane.DummyJibFar = Make("DummyJibFar", jibBase, 0, 0, 12).transform;
        crane.JibParts = Many(3, i => Make("JibParts" + i, jibBase, 0, 0, 4).transform);
        // HookBase sits 4 units out from JibParts0, which is itself 4 units out from the jib base,
        // so it starts 8 units along the jib.
        crane.HookBase = Make("HookBase", crane.JibParts[0].gameObject, 0, 0, 4).transform;
        crane.DummyHookHigh = Make("DummyHookHigh", crane.HookBase.gameObject, 0, -1, 0).transform;
        // The hook hangs between 1 and 8 units below HookBase.
        crane.DummyHookLow = Make("DummyHookLow", crane.HookBase.gameObject, 0, -8, 0).transform;
        // The hook is a child of the crane root, not of the jib, so moving the jib does not carry
        // it along; it starts at DummyHookHigh's world position, with a 1-unit box for triggers.
        crane.Hook = Solid(Make("Hook", c), 1, 1, 1).transform;
        crane.Hook.position = crane.DummyHookHigh.position;
        crane.HookGrabPoint = Make("HookGrabPoint", crane.Hook.gameObject).transform;
        // Two camera places at x -6 and 6, 8 up and 6 behind the crane.
        crane.CraneCameraPlaces = Many(2, i => Make("CraneCameraPlaces" + i, c, 12 * i - 6, 8, -6).transform);
        crane.CraneCamera = Make<Camera>("CraneCamera", c).transform;
        crane.CraneCamera.gameObject.AddComponent<LookAtHook>().target = crane.Hook.gameObject;
        crane.cargosSounds = c.AddComponent<AudioSource>();
        crane.cargoGrabed = Asset<AudioClip>("cargoGrabed");
        crane.cargoPlaced = Asset<AudioClip>("cargoPlaced");
        crane.OnlyTerrainLayer = 1 << TerrainLayer;

        // Camera flight: the camera turns about the bridge.
        Mission flight = NewMission("CameraFlightMission", Mission.MissionType.cameraFlight);
        // The flight target shares (0, 1, 17) with CameraFinal's starting point.
        flight.cameraFlightMission.target = Make("FlightTarget", null, 0, 1, 17).transform;

        MissionManager missions = Make<MissionManager>("MissionManager");
        missions.Truck = truck;
        missions.Crane = c;
        // Bridge 0 is {drive, build}, bridge 1 is {flight, lastDrive} and bridge 2 is {lastDrive};
        // one lastDrive object serves two bridges. With no saved indices, Awake picks bridge 0,
        // mission 0: drive.
        missions.Bridges = new[] { new[] { drive, build }, new[] { flight, lastDrive }, new[] { lastDrive } }
            .Select(m => new MissionManager.Bridge { Missions = m }).ToArray();

        // Traffic: bots on a loop of four waypoints, and one prefab kept under an inactive holder.
        Traffic traffic = Make<Traffic>("Traffic");
        // The main camera doubles as CamTrans, from which traffic distances are measured.
        traffic.CamTrans = Make<Camera>("MainCamera", null, 0, 10, -40).transform;
        // Under the inactive holder the prefab never wakes and joins no triggers; Instantiate
        // clones it without a parent, so each clone is active. global:: reaches the type Car past
        // this class's method of the same name.
        traffic.NPCPrefabs = new[] { Car("NPC", Make("NPCPrefabs", active: false), global::Car.BotType.Civil, Vector3.zero).gameObject };
        // The four waypoints form a square at y 0.75: WP0 (40, 40), WP1 (80, 40), WP2 (80, 80) and
        // WP3 (40, 80).
        WP[] wps = Many(4, i => Make<WP>("WP" + i, null, i == 1 || i == 2 ? 80 : 40, 0.75f, i < 2 ? 40 : 80));
        foreach (WP wp in wps)
        {
            wp.gameObject.tag = "WP";
            // Each waypoint leads to the next, and the modulo closes the loop: WP3 leads to WP0.
            wp.next_wps = new List<WP> { wps[(Array.IndexOf(wps, wp) + 1) % wps.Length] };
        }
        string[] bots = { "CivilCar", "CriminalCar", "PoliceCar" };
        for (int i = 0; i < bots.Length; i++)
            Car(bots[i], null, (Car.BotType)i, wps[i].transform.position).current_wp = wps[i].transform;
    }
}
