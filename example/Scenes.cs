// The host's part: the scenes and prefabs that Unity would load from the project's asset files,
// built in code and registered with the engine stand-in. Art is a blank placeholder.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Register fills SceneManager.scenes with one builder per scene name, and each builder makes that
/// scene's objects in code.
/// </summary>
public static class Scenes
{
    public const string MAIN_MENU = "MainMenu", RACE = "Race";
    /// <summary>
    /// WIDTH is the corridor's width: the walls stand WIDTH/2 on either side of the centre line,
    /// measured square to each segment.
    /// </summary>
    const float WIDTH = 8f;
    // The corridor's centre line; a checkpoint stands at each point.
    static readonly Vector3[] path =
    {
        new Vector3(0, 0, 0), new Vector3(0, 0, 25), new Vector3(10, 0, 45), new Vector3(30, 0, 55),
        new Vector3(55, 0, 55), new Vector3(70, 0, 40), new Vector3(90, 0, 40), new Vector3(100, 0, 60),
    };
    /// <summary>
    /// pauseMenu is built once in Register and kept as a prefab, and each Race hands it to its
    /// TrackManager.
    /// </summary>
    static GameObject pauseMenu;

    public static void Register()
    {
        // A second call returns here, so the prefabs and resources are built only once.
        if (SceneManager.scenes.Count > 0) return;
        // Build wakes only new objects that are in the scene. Both roots made here are marked as
        // assets, so nothing made inside wakes.
        Engine.Build(() =>
        {
            Resources.Add("TestAICar", Engine.Asset(Car<AIMovement>("TestAICar", "car")));
            Resources.Add("defFont", new Font());
            pauseMenu = Engine.Asset(PauseMenu());
        });
        // Builders are stored under their scene name, and Host loads MAIN_MENU through this key.
        SceneManager.scenes[MAIN_MENU] = MainMenu;
        SceneManager.scenes[RACE] = Race;
    }

    static void MainMenu()
    {
        new GameObject("Menu").AddComponent<MainMenuManager>();
        Label(null, "Title", "Self-driving cars");
        var icons = new GameObject("Icons").AddComponent<IconPreview>();
        icons.icons = new[] { new Sprite(), new Sprite(), new Sprite() };
        Label(null, "StartButton", "Start");
        Label(null, "QuitButton", "Quit");
    }

    static void Race()
    {
        var track = new GameObject("Track") { tag = "Track" };
        // Set writes the private pauseMenu field by reflection. If TrackManager has no such field,
        // GetField returns null and the call throws.
        Set(track.AddComponent<TrackManager>(), "pauseMenu", pauseMenu);
        for (int i = 0; i < path.Length; i++)
        {
            var point = Child(track, "Checkpoint" + i, path[i]);
            // The disabled Renderer keeps each checkpoint out of Host.Screen's marker lines for as
            // long as it stays off.
            point.AddComponent<Renderer>().enabled = false;
            // Not placed by hand: each checkpoint takes its ID in Awake order.
            point.AddComponent<Checkpoint>();
        }
        Walls(track);
        // The trigger spans the first segment: it is centred at (0,0,12.5), its z axis points
        // along (0,0,25), and it is 8 wide, 2 high and 1 deep.
        var zone = Box(track, "FitnessZone", (path[0] + path[1]) / 2, path[1] - path[0], new Vector3(WIDTH, 2, 1), "Untagged");
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<FitnessAdder>();

        // A pitch of 90 turns forward (0,0,1) into (0,-1,0), so the overhead camera looks straight
        // down; the two track cameras tilt down by 20 degrees.
        Cam("OverheadCam", "overhead_cam", new Vector3(50, 90, 30), 90);
        Cam("TrackCam1", "secondary_cams", new Vector3(-10, 10, -10), 20);
        Cam("TrackCam2", "secondary_cams", new Vector3(110, 10, 70), 20);
        Cam("CarCam", "car_cam", Vector3.zero, 0);
        new GameObject("Cameras").AddComponent<CameraManager>().mainCams = new List<Camera>();

        var topology = new GameObject("Topology").AddComponent<TopologyDisplayHandler>();
        topology.child = Child(topology.gameObject, "WeightsPanel", Vector3.zero);
        topology.instrut = Label(topology.gameObject, "Instructions", "Tab: network weights");
        topology.nodes = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            var node = Child(topology.child, "Layer" + (i + 1), Vector3.zero);
            topology.nodes[i] = node.AddComponent<Image>();
            // Layer i gets 4 - i neuron labels, so the three layers have 4, 3 and 2.
            for (int j = 0; j < 4 - i; j++)
                Label(node, "Neuron" + (i + 1) + "." + j, "");
        }

        new GameObject("EngineSlider").AddComponent<Slider>();
        new GameObject("SteeringSlider").AddComponent<Slider>();
        Label(null, "ActivationFunction", "");
        new GameObject("Outputs").AddComponent<OutputTextManager>().tm = track;
        new GameObject("Generation").AddComponent<UpdateText>();
        Label(null, "SaveButton", "Save best car").AddComponent<SaveNN>();

        // The player car is built the same way as the AI car but gets motorForce 9 instead of
        // 2.12, and it stands at x = -30, off the corridor.
        var player = Car<PlayerMovement>("Player", "Player");
        player.GetComponent<PlayerMovement>().motorForce = 9;
        player.transform.position = new Vector3(-30, 1, 0);
        // The player has a wall of its own across its lane at z = 30, 30 wide in x, 2 high and 0.5
        // thick.
        Box(null, "PlayerWall", new Vector3(-30, 1, 30), new Vector3(0, 0, 1), new Vector3(30, 2, 0.5f), "Wall");
    }

    // Walls along both sides of the corridor (mitred at the turns), which runs on a little past
    // both ends, and across both ends.
    static void Walls(GameObject track)
    {
        // The line adds one point 3 units beyond each end of the path: line[0] = (0,0,-3), and
        // line[9] = (100,0,60) + (10,0,20)/22.36*3, about (101.3,0,62.7).
        int n = path.Length + 2;
        var line = new Vector3[n];
        path.CopyTo(line, 1);
        line[0] = path[0] - (path[1] - path[0]).normalized * 3;
        line[n - 1] = path[n - 3] + (path[n - 3] - path[n - 4]).normalized * 3;
        var left = new Vector3[n];
        var right = new Vector3[n];
        for (int i = 0; i < n; i++)
        {
            // At each point, inSide is the side of the segment arriving there and outSide the side
            // of the segment leaving. At the two end points the clamps take their only segment
            // twice, so the offset there is just Side times 4.
            Vector3 inSide = Side(line[System.Math.Max(i, 1)] - line[System.Math.Max(i, 1) - 1]);
            Vector3 outSide = Side(line[System.Math.Min(i + 1, n - 1)] - line[System.Math.Min(i + 1, n - 1) - 1]);
            Vector3 miter = (inSide + outSide).normalized;
            // Dividing by Dot(miter, inSide) keeps each wall WIDTH/2 from its segment. On a
            // straight the dot is 1 and the offset is 4; at a 90-degree turn the dot is cos 45 =
            // 0.707, so the offset is about 5.66.
            miter = miter * (WIDTH / 2 / Vector3.Dot(miter, inSide));
            // Side((0,0,1)) is (1,0,0), so when heading along +z, left is -x and right is +x.
            left[i] = line[i] - miter;
            right[i] = line[i] + miter;
        }
        // Nine segments on each side plus the two end caps make 20 walls.
        for (int i = 1; i < n; i++)
        {
            Wall(track, left[i - 1], left[i]);
            Wall(track, right[i - 1], right[i]);
        }
        Wall(track, left[0], right[0]);
        Wall(track, left[n - 1], right[n - 1]);
    }

    static Vector3 Side(Vector3 direction) => new Vector3(direction.z, 0, -direction.x).normalized;

    /// <summary>
    /// The centre is raised by 1 so the 2-high box stands on y = 0, and the extra 0.5 of length
    /// lets neighbouring walls overlap at the joints.
    /// </summary>
    static void Wall(GameObject track, Vector3 from, Vector3 to) =>
        Box(track, "Wall", (from + to) / 2 + new Vector3(0, 1, 0), to - from, new Vector3(0.5f, 2, Vector3.Distance(from, to) + 0.5f), "Wall");

    static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 along, Vector3 size, string tag)
    {
        var box = Child(parent, name, position);
        box.tag = tag;
        // LookRotation turns the box's z axis along the given direction, so size.z is its length
        // and size.x its width across it.
        box.transform.rotation = Quaternion.LookRotation(along);
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    static void Cam(string name, string tag, Vector3 position, float pitch)
    {
        var cam = new GameObject(name) { tag = tag };
        cam.transform.position = position;
        // Only pitch is set; a positive x angle tilts forward downwards.
        cam.transform.rotation = Quaternion.Euler(pitch, 0, 0);
        cam.AddComponent<Camera>();
    }

    /// <summary>A car: body box, rear drive and front steering wheels, a camera spot and a name label.</summary>
    static GameObject Car<T>(string name, string tag) where T : CarController, new()
    {
        var car = new GameObject(name) { tag = tag };
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1, 2);
        var controller = car.AddComponent<T>();
        controller.motorForce = 2.12f;
        controller.steerForce = 30;
        controller.brakeForce = 200;
        // The front wheels sit at z = +0.7 and the rear wheels at -0.7, each 0.6 to either side
        // and 0.3 below the body's centre.
        controller.fRWheel = Wheel(car, "WheelFR", 0.6f, 0.7f);
        controller.fLWheel = Wheel(car, "WheelFL", -0.6f, 0.7f);
        controller.bRWheel = Wheel(car, "WheelBR", 0.6f, -0.7f);
        controller.bLWheel = Wheel(car, "WheelBL", -0.6f, -0.7f);
        car.AddComponent<Sensors>().sensorLength = 6;
        // Outline starts off, and Host.Screen lists the car as outlined only once it is enabled.
        car.AddComponent<Outline>().enabled = false;
        // CamPos sits 5 behind and 2 above the car's centre.
        Child(car, "CamPos", new Vector3(0, 2, -5));
        var label = Child(car, "NameLabel", new Vector3(0, 1.5f, 0));
        label.AddComponent<TextMesh>();
        label.AddComponent<FloatingName>();
        return car;
    }

    static WheelCollider Wheel(GameObject car, string name, float x, float z) =>
        Child(car, name, new Vector3(x, -0.3f, z)).AddComponent<WheelCollider>();

    static GameObject PauseMenu()
    {
        var menu = new GameObject("PauseMenu");
        var pause = menu.AddComponent<PauseController>();
        Label(menu, "ResumeButton", "Resume");
        Label(menu, "OptionsButton", "Options");
        Label(menu, "QuitButton", "Quit");

        // The quit dialog is a prefab of its own, not a child of the menu, and the menu reaches it
        // through its private quitConfirm field.
        var quit = Engine.Asset(new GameObject("QuitDialog"));
        quit.AddComponent<QuitController>();
        Label(quit, "Question", "Quit the race?");
        Label(quit, "QuitProgramButton", "Quit program");
        Label(quit, "QuitToMainButton", "Main menu");
        Label(quit, "BackButton", "Back");
        Set(pause, "quitConfirm", quit);

        var options = Child(menu, "OptionPanel", Vector3.zero);
        // The option panel starts inactive, so its behaviours are not woken until SetActive(true)
        // is called on it.
        options.SetActive(false);
        Set(pause, "optionMenu", options);
        var prefs = options.AddComponent<SetPrefs>();
        prefs.numberOfCars = Setting(options, "numberOfCars", 30);
        prefs.mutationRate = Setting(options, "mutationRate", 2.5f);
        prefs.Engine = Setting(options, "Engine", 2);
        prefs.actFunc = Child(options, "actFunc", Vector3.zero);
        // The dropdown's caption starts as "tanh", and Host's pick command rewrites this text.
        prefs.actFunc.AddComponent<Dropdown>().captionText = Label(prefs.actFunc, "Caption", "tanh").GetComponent<Text>();
        Label(options, "ApplyButton", "Apply");
        return menu;
    }

    // A slider with its value label, as its onValueChanged shows it.
    static GameObject Setting(GameObject parent, string name, float value)
    {
        var slider = Child(parent, name, Vector3.zero);
        slider.AddComponent<Slider>().value = value;
        // The label shows the whole number only, so 2.5 gives "2".
        slider.AddComponent<UpdateSliderText>().text = Label(slider, name + "Value", ((int)value).ToString());
        return slider;
    }

    static GameObject Label(GameObject parent, string name, string text)
    {
        var label = Child(parent, name, Vector3.zero);
        label.AddComponent<Text>().text = text;
        return label;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        // Without a parent, localPosition is the world position.
        if (parent != null)
            child.transform.SetParent(parent.transform);
        // The position is set after parenting, so it is relative to the parent.
        child.transform.localPosition = localPosition;
        return child;
    }

    // Serialized private fields, as a scene file holds them.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
