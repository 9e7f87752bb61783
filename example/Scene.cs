// The engine's part for the game's scenes: builds each scene in code, every script on its object and
// every field wired as the scene would, with the game's data (lock settings, tutorials, control
// scheme, quality names) and blank placeholder art and sounds.
using System.Collections.Generic;
using System.Linq;
using SinputSystems;
using TMPro;
using Shapes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PostProcessing = UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Each method makes GameObjects with new and AddComponent and assigns the scripts' fields
/// directly. BuildMain and BuildCustomMenu are the entry points Program calls; the other methods
/// are helpers they share.
/// </summary>
public static class Scene
{
    /// <summary>The game's control scheme: every control the scripts read, bound to keys and the mouse.</summary>
    public static ControlScheme Controls()
    {
        // A fresh scheme on every call. Each scene attaches one to its TouchControlExample, and
        // the controls screen lists the bindings of yet another.
        ControlScheme scheme = ScriptableObject.CreateInstance<ControlScheme>();
        // Missing negative keys become an empty array, and params with no mouse axes gives an
        // empty array. So every Control has non-null key and axis arrays.
        void Bind(string name, KeyCode[] keys, KeyCode[] negative = null, params string[] mouse)
        {
            scheme.controls.Add(new Control { name = name, keys = keys, negativeKeys = negative ?? new KeyCode[0], mouseAxes = mouse });
        }
        Bind("Up", new[] { KeyCode.UpArrow, KeyCode.W });
        Bind("Down", new[] { KeyCode.DownArrow, KeyCode.S });
        Bind("Left", new[] { KeyCode.LeftArrow, KeyCode.A });
        Bind("Right", new[] { KeyCode.RightArrow, KeyCode.D });
        Bind("Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space });
        Bind("Cancel", new[] { KeyCode.Escape });
        // Both mouse buttons are plain keys here. Program's turn command holds Mouse1 while moving
        // the mouse sideways.
        Bind("Mouse Turn", new[] { KeyCode.Mouse0 });
        Bind("Horizontal Mouse Turn", new[] { KeyCode.Mouse1 });
        // For these two-way controls, the first keys push the control positive and the negative
        // keys push it the other way. J pushes Look Horizontal negative and L positive, while the
        // named mouse axis feeds the same control.
        Bind("Look Horizontal", new[] { KeyCode.L }, new[] { KeyCode.J }, "Mouse Horizontal");
        Bind("Look Vertical", new[] { KeyCode.I }, new[] { KeyCode.K }, "Mouse Vertical");
        Bind("Zoom", new[] { KeyCode.Equals }, new[] { KeyCode.Minus }, "Mouse ScrollWheel");
        Bind("Toggle Spectrogram", new[] { KeyCode.Alpha1 });
        Bind("Toggle Mounted Camera", new[] { KeyCode.Alpha2 });
        Bind("Toggle Gyroscopic Sensor", new[] { KeyCode.Alpha3 });
        Bind("Toggle X-Ray", new[] { KeyCode.Alpha4 });
        Bind("Toggle Combination Display", new[] { KeyCode.Alpha5 });
        Bind("Toggle Stopwatch", new[] { KeyCode.Alpha6 });
        Bind("Next Tutorial", new[] { KeyCode.Period });
        Bind("Previous Tutorial", new[] { KeyCode.Comma });
        Bind("Tool Wheel Menu", new[] { KeyCode.Q });
        return scheme;
    }

    /// <summary>
    /// UI objects get a RectTransform when created, so canvas layout applies to them. SetParent
    /// with false keeps local values, and a null parent leaves the object at the root. The position
    /// given is local to the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3), bool ui = false)
    {
        GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    static T Add<T>(string name, Transform parent, Vector3 position = default(Vector3)) where T : Component
    {
        // Every component added this way sits on a UI object, including the EventSystem, the
        // Canvas and the screens' MenuGroups.
        return Obj(name, parent, position, true).AddComponent<T>();
    }

    /// <summary>
    /// Screen-space text for the canvas. Label, by contrast, makes world-space TextMeshPro on a
    /// plain object.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text = "", Vector3 position = default(Vector3))
    {
        TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent, position);
        t.text = text;
        return t;
    }

    static TextMeshPro Label(string name, Transform parent, string text, Vector3 position = default(Vector3))
    {
        TextMeshPro t = Obj(name, parent, position).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The label is a child object named after the button plus "Label"; Program's Find matches
    /// buttons by that child's text. A null action leaves the button with no listener, which is how
    /// the tutorial button template is built.
    /// </summary>
    static Button Btn(string name, Transform parent, string label, UnityAction action)
    {
        Button b = Add<Button>(name, parent);
        Text(name + "Label", b.transform, label);
        if (action != null) b.onClick.AddListener(action);
        return b;
    }

    /// <summary>
    /// The range is set before the listener is attached, so the listener hears only changes made
    /// after the slider is built.
    /// </summary>
    static Slider Sld(string name, Transform parent, float min, float max, UnityAction<float> changed)
    {
        Slider s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        s.onValueChanged.AddListener(changed);
        return s;
    }

    static TMP_InputField Field(string name, Transform parent)
    {
        TMP_InputField f = Add<TMP_InputField>(name, parent);
        return f;
    }

    /// <summary>A dropdown with its inactive list template: viewport, content and one item.</summary>
    static TMP_Dropdown Drop(string name, Transform parent, params string[] options)
    {
        TMP_Dropdown d = Add<TMP_Dropdown>(name, parent);
        d.captionText = Text(name + "Caption", d.transform);
        GameObject template = Obj("Template", d.transform, default(Vector3), true);
        // The template starts inactive, so the list exists only as a pattern until the dropdown
        // shows it.
        template.SetActive(false);
        ScrollRect scroll = template.AddComponent<ScrollRect>();
        template.AddComponent<PositionScrollRectAtSelected>();
        scroll.viewport = (RectTransform)Obj("Viewport", template.transform, default(Vector3), true).transform;
        // A viewport 50 high over items 20 high shows two and a half items at once. The content
        // starts at height 0.
        scroll.viewport.sizeDelta = new Vector2(200, 50);
        scroll.content = (RectTransform)Obj("Content", scroll.viewport, default(Vector3), true).transform;
        scroll.content.sizeDelta = new Vector2(200, 0);
        Selectable item = Add<Selectable>("Item", scroll.content);
        ((RectTransform)item.transform).sizeDelta = new Vector2(200, 20);
        Text("ItemLabel", item.transform);
        // The item is inactive too. Because it is Content's first child, Program's Click subtracts
        // one from a list item's sibling index.
        item.gameObject.SetActive(false);
        d.template = (RectTransform)template.transform;
        // Each option string becomes one OptionData, in the order given; calls with no strings
        // leave the dropdown with no options.
        d.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
        return d;
    }

    /// <summary>
    /// thisMenu is the name Program's "show" prints for the active screen, and parentMenu names the
    /// screen it sits under. showFPS is true only for the settings, graphics and display screens.
    /// </summary>
    static MenuGroup Screen(string name, Transform canvas, string thisMenu, string parentMenu, bool showFPS = false)
    {
        MenuGroup m = Add<MenuGroup>(name, canvas);
        m.thisMenu = thisMenu;
        m.parentMenu = parentMenu;
        m.showFPS = showFPS;
        return m;
    }

    static GameObject Annotation(string name, Transform parent, string label, Transform part)
    {
        // The annotation sits at (0.2, 0.2, 0) local to its parent and carries its own label.
        GameObject a = Obj(name, parent, new Vector3(0.2f, 0.2f, 0));
        Label(name + "Label", a.transform, label);
        a.AddComponent<Line>();
        LinePosCopy copy = a.AddComponent<LinePosCopy>();
        // LinePosCopy takes the annotation as one end and the named part as the other. The whole
        // annotation starts hidden.
        copy.posA = a.transform;
        copy.posB = part;
        a.SetActive(false);
        return a;
    }

    static LockSettings Lock(string id, int wheels, bool winnable)
    {
        LockSettings l = ScriptableObject.CreateInstance<LockSettings>();
        l.name = id;
        l.lockID = id;
        // Min and max are equal, so each lock made here has exactly that many wheels. name and
        // lockID both take the id.
        l.minWheelCount = wheels;
        l.maxWheelCount = wheels;
        l.winnable = winnable;
        return l;
    }

    /// <summary>The game's data: the default lock and the tutorials, each linked to the next.</summary>
    static LockSettings[] Tutorials()
    {
        LockSettings dial = Lock("tutorial_dial", 1, false);
        dial.tutorialName = "The Dial";
        // Glossary words are wrapped in link tags. Program's "link" command takes one of these ids
        // and passes it to LinkScreenPosition on the text.
        dial.tutorialText = "Turn the <link=\"dial\">dial</link>: it turns the <link=\"cam\">cam</link>. "
            + "The <link=\"lever\">lever</link> rests its <link=\"leverNose\">nose</link> on the cam.\n"
            + "Where the nose meets the <link=\"contactArea\">contact area</link> you hear a click.\n"
            + "Dial the note's number, then turn right to pull the <link=\"bolt\">bolt</link>.";
        dial.showCombination = true;
        dial.fixedWheelFlies = true;
        LockSettings wheels = Lock("tutorial_wheels", 2, false);
        wheels.tutorialName = "Wheels and Gates";
        wheels.tutorialText = "Behind the cam sit the <link=\"wheel\">wheels</link>, each with a <link=\"wheelGate\">gate</link>.\n"
            + "A <link=\"pin\">pin</link> picks up the next wheel's <link=\"fly\">fly</link> after nearly a turn.\n"
            + "When every gate is under the <link=\"leverFence\">fence</link>, the lever drops in.";
        wheels.removeDoor = true;
        LockSettings contacts = Lock("tutorial_contacts", 3, false);
        contacts.tutorialName = "Contact Points";
        contacts.tutorialText = "The two clicks of the <link=\"contactArea\">contact area</link> come closer together\n"
            + "as a <link=\"wheelGate\">gate</link> nears the <link=\"leverFence\">fence</link>.";
        // Builds a chain in both directions: dial, then wheels, then contacts. The dial has no
        // previous tutorial and contacts has no next.
        dial.nextTutorial = wheels;
        wheels.prevTutorial = dial;
        wheels.nextTutorial = contacts;
        contacts.prevTutorial = wheels;
        return new[] { dial, wheels, contacts };
    }

    /// <summary>The game's one scene: the safe, its aids, the menus and the managers.</summary>
    public static void BuildMain()
    {
        // Five names, so quality levels run from 0 for "Very Low" to 4 for "Ultra".
        QualitySettings.names = new[] { "Very Low", "Low", "Medium", "High", "Ultra" };
        // Each call makes a new clip named after the sound it fills.
        AudioClip Clip(string n) { return AudioClip.Create(n); }

        LockSettings defaults = Lock("default", 3, true);
        // Only the asset name changes here; lockID stays "default".
        defaults.name = "Default Lock Settings";

        // Managers
        GameObject manager = Obj("GameManager", null);
        // Every manager script shares this one object.
        GameControl game = manager.AddComponent<GameControl>();
        UIStuff ui = manager.AddComponent<UIStuff>();
        SafeLock safe = manager.AddComponent<SafeLock>();
        LockGeneratorUI generator = manager.AddComponent<LockGeneratorUI>();
        SettingsScript settings = manager.AddComponent<SettingsScript>();
        SessionKeeper session = manager.AddComponent<SessionKeeper>();
        manager.AddComponent<DownResify>();
        ForceFeedback rumble = manager.AddComponent<ForceFeedback>();
        manager.AddComponent<TouchControlExample>().controlScheme = Controls();
        WinUI win = manager.AddComponent<WinUI>();
        game.audioSource = manager.AddComponent<AudioSource>();
        // GameControl and WinUI share one AudioSource, so the win sound and the aid sounds play
        // through the same source.
        win.audioSource = game.audioSource;
        win.winSound = Clip("win");
        game.popOn = Clip("pop on");
        game.popOff = Clip("pop off");
        game.xrayOn = Clip("x-ray on");
        game.xrayOff = Clip("x-ray off");
        Add<EventSystem>("EventSystem", null);
        Engine.SetOrder(typeof(SafeLock), 100);

        // Cameras: the rendering camera glides between viewpoints; the game camera orbits the safe.
        Camera realCamera = Obj("Main Camera", null, new Vector3(0, 1, -3)).AddComponent<Camera>();
        // The rendering camera starts at the same position as cam_topMenu, though without its
        // 10-degree pitch.
        ui.realCamera = realCamera.transform;
        Transform rig = Obj("CameraRig", null).transform;
        game.camOrigin = Obj("CamOrigin", rig).transform;
        // As a child of CamOrigin, the game camera moves with it, 1.341 units behind it on z.
        game.camObj = Obj("GameCam", game.camOrigin, new Vector3(0, 0, -1.341f)).transform;
        game.camObj.gameObject.AddComponent<Camera>();
        ui.cam_game = game.camObj;
        // Every viewpoint is pitched down 10 degrees and gets its own yaw and position.
        Transform View(string n, Vector3 p, float yaw) { Transform t = Obj(n, null, p).transform; t.eulerAngles = new Vector3(10, yaw, 0); return t; }
        ui.cam_topMenu = View("cam_topMenu", new Vector3(0, 1, -3), 0);
        ui.cam_newLock = View("cam_newLock", new Vector3(-1, 1, -3), 20);
        ui.cam_credits = View("cam_credits", new Vector3(1, 1, -3), -20);
        ui.cam_settings = View("cam_settings", new Vector3(0, 2, -3), 0);
        ui.cam_controls = View("cam_controls", new Vector3(0, 2, -4), 0);
        ui.cam_tutorials = View("cam_tutorials", new Vector3(-2, 1, -3), 30);
        ui.cam_win = View("cam_win", new Vector3(0, 0.5f, -2), 0);
        // The curve maps 0 to 0 and 1 to 1, a straight line between them.
        ui.camTransitionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        // The safe: a dial in front, the cam and wheel pack behind the door, the lever, bolt and fence.
        Transform safeRoot = Obj("Safe", null).transform;
        // DialDrag is the dial's parent, so whatever moves DialDrag carries the dial with it.
        game.dialDragTransform = Obj("DialDrag", safeRoot).transform;
        safe.dial = Obj("Dial", game.dialDragTransform).transform;
        MeshCollider dialFront = safe.dial.gameObject.AddComponent<MeshCollider>();
        dialFront.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        GameObject spindle = Obj("DialSpindle", safeRoot, new Vector3(0, 0, 0.35f));
        spindle.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        // The dial face and the spindle 0.35 behind it are both listed as dial colliders, each
        // scaled to 0.3.
        game.dialColliders = new MeshCollider[] { dialFront, spindle.AddComponent<MeshCollider>() };
        game.safeDoor = Obj("Door", safeRoot, new Vector3(0, 0, 0.05f)).AddComponent<MeshRenderer>();
        game.safeDoorInner = Obj("DoorInner", safeRoot, new Vector3(0, 0, 0.1f)).AddComponent<MeshRenderer>();
        game.solidDoorMat = new Material("Door Solid");
        game.xrayDoorMat = new Material("Door X-Ray");
        // The door starts with the solid material. The x-ray material is held on GameControl next
        // to it.
        game.safeDoor.material = game.solidDoorMat;
        // The door and the body are listed; DoorInner is not.
        game.safeRenderers = new Renderer[] { game.safeDoor, Obj("SafeBody", safeRoot).AddComponent<MeshRenderer>() };

        // The cam is itself a Wheel, at the same depth of 0.3 as the wheel pack.
        safe.cam = Obj("Cam", safeRoot, new Vector3(0, 0, 0.3f)).AddComponent<Wheel>();
        safe.wheelHolder = Obj("WheelPack", safeRoot, new Vector3(0, 0, 0.3f)).transform;
        // As a child of the cam, CamFence sits 0.1 above its centre and turns with it. The
        // contact-area annotation points at it.
        Transform camFence = Obj("CamFence", safe.cam.transform, new Vector3(0, 0.1f, 0)).transform;

        LeverTurn lever = Obj("LeverRig", safeRoot).AddComponent<LeverTurn>();
        lever.cam = safe.cam;
        lever.safeLock = safe;
        lever.anim = lever.gameObject.AddComponent<Animation>();
        lever.leverObj = Obj("Lever", lever.transform, new Vector3(0, 0.16f, 0.3f)).transform;
        // Raise lifts the lever from y 0.16 to 0.2. Retract slides it from x 0 to -0.06. Both
        // start from the lever's rest position.
        lever.anim.AddClip("Lever|LeverRaise", lever.leverObj, new Vector3(0, 0.16f, 0.3f), new Vector3(0, 0.2f, 0.3f));
        lever.anim.AddClip("Lever|LeverRetract", lever.leverObj, new Vector3(0, 0.16f, 0.3f), new Vector3(-0.06f, 0.16f, 0.3f));
        Transform boltHolder = Obj("BoltHolder", safeRoot).transform;
        // The bolt sits at z 0.2 and its window at 0.15, both under one holder.
        lever.boltObj = Obj("Bolt", boltHolder, new Vector3(0, 0.16f, 0.2f)).transform;
        lever.boltWindowObj = Obj("BoltWindow", boltHolder, new Vector3(0, 0.16f, 0.15f)).transform;
        lever.camFenceObj = camFence;
        // FenceLooker sits 0.02 below the lever as its child, so it moves with the lever. The
        // fence annotations point at it.
        lever.fenceLookerObj = Obj("FenceLooker", lever.leverObj, new Vector3(0, -0.02f, 0)).transform;
        // Each keyframe pairs an amount of cam turning with a frame of the lever animation.
        LeverTurn.LeverKeyframe Key(float turn, float frame) { return new LeverTurn.LeverKeyframe { camTurning = turn, leverFrame = frame }; }
        // The cam's notch: the nose rides the rim (100) except from 95 round to 8, lowest from 0 to 1.3.
        lever.raiseFrames = new[] { Key(0, 0), Key(1.3f, 0), Key(8, 100), Key(95, 100), Key(100, 0) };
        // Turning back from 1.3 (101.3 here) to 93 pulls the bolt in.
        lever.retractFrames = new[] { Key(93, 100), Key(101.3f, 0), Key(150, 0) };
        // The lever and the safe now refer to each other.
        safe.leverTurn = lever;

        // The wheel prefab lies under an inactive root, as an asset outside the scene.
        Transform prefabs = Obj("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        Wheel wheel = Obj("Wheel", prefabs).AddComponent<Wheel>();
        wheel.flyObj = Obj("Fly", wheel.transform).transform;
        // The pin, wheel and gate annotations point at the wheel itself; both fly blocks and the
        // fly point at the fly.
        wheel.an_Pin = Annotation("an_Pin", wheel.transform, "Pin", wheel.transform);
        wheel.an_Fly = Annotation("an_Fly", wheel.transform, "Fly", wheel.flyObj);
        wheel.an_FlyBlockA = Annotation("an_FlyBlockA", wheel.transform, "Fly block", wheel.flyObj);
        wheel.an_FlyBlockB = Annotation("an_FlyBlockB", wheel.transform, "Fly block", wheel.flyObj);
        wheel.an_Wheel = Annotation("an_Wheel", wheel.transform, "Wheel", wheel.transform);
        wheel.an_Gate = Annotation("an_Gate", wheel.transform, "Gate", wheel.transform);
        safe.wheelPrefab = wheel;

        safe.defaultLockSettings = defaults;
        // One settings asset serves both the safe and the generator.
        generator.defaultSettings = defaults;
        generator.safeLock = safe;
        generator.ui = ui;
        game.safeLock = safe;
        game.uistuff = ui;
        safe.winUI = win;
        // Two more sources on their own objects: one for single sounds and one that loops the
        // scrape clip.
        safe.audioSource = Obj("LockAudio", safeRoot).AddComponent<AudioSource>();
        safe.scrapeSource = Obj("ScrapeAudio", safeRoot).AddComponent<AudioSource>();
        safe.scrapeSource.clip = Clip("scrape");
        safe.scrapeSource.loop = true;
        safe.contactSound = Clip("contact");
        safe.pickupSound = Clip("wheel pickup");
        safe.noseDipSound = Clip("nose dip");

        // Aids
        Transform aids = Obj("Aids", null).transform;
        game.spectrogramObj = Obj("Spectrogram", aids);
        game.spectrogramObj.AddComponent<AudioListener>();
        game.spectrographyScript = game.spectrogramObj.AddComponent<Spectrography>();
        game.spectrographyScript.colorTemp = new Gradient();
        game.spectrographyScript.freqAmplification = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        game.spectrographyScript.graphScreen = Obj("SpectrogramScreen", game.spectrogramObj.transform).AddComponent<MeshRenderer>();
        game.zoomCam = Obj("MountedCamera", aids);
        game.zoomCam.AddComponent<Camera>();
        game.gyroDisplay = Obj("GyroDisplay", aids);
        safe.gyroText = Label("GyroReading", game.gyroDisplay.transform, "");
        // The gyro is a child of the dial, so it turns with the dial.
        game.gyro = Obj("Gyro", safe.dial);
        game.combinationPostit = Obj("CombinationNote", aids);
        safe.combinationText = Label("CombinationText", game.combinationPostit.transform, "");
        Stopwatch stopwatch = Obj("StopwatchTimer", aids).AddComponent<Stopwatch>();
        // The display is a child of the timer object, and only the display is hidden below. So the
        // Stopwatch script on the parent stays active while the display is off.
        game.stopwatch = Obj("StopwatchDisplay", stopwatch.transform);
        stopwatch.tmp_hrs = Label("StopwatchHours", game.stopwatch.transform, "");
        stopwatch.tmp_mins = Label("StopwatchMinutes", game.stopwatch.transform, "");
        stopwatch.tmp_secs = Label("StopwatchSeconds", game.stopwatch.transform, "");
        stopwatch.tmp_millisecs = Label("StopwatchMillis", game.stopwatch.transform, "");
        // The safe and the session keeper share one Stopwatch.
        safe.stopwatch = stopwatch;
        session.stopwatch = stopwatch;
        // Every aid starts hidden, the gyro on the dial among them.
        foreach (GameObject aid in new[] { game.spectrogramObj, game.zoomCam, game.gyroDisplay, game.gyro, game.combinationPostit, game.stopwatch }) aid.SetActive(false);

        // An empty profile created in code.
        settings.postProcessProfile = ScriptableObject.CreateInstance<PostProcessing.PostProcessProfile>();

        // The canvas and its screens
        Canvas canvas = Add<Canvas>("Canvas", null);
        settings.canvas = canvas;
        Transform c = canvas.transform;
        ui.gameLogo = Text("GameLogo", c, "SAFE CRACKER").gameObject;

        // The top screen names itself as its own parent.
        MenuGroup top = Screen("TopMenu", c, "top", "top");
        ui.topMenu = top.gameObject;
        top.firstSelected = Btn("Play", top.transform, "Play", ui.Play);
        Btn("NewLock", top.transform, "New Lock", ui.NewLock);
        Btn("Seed", top.transform, "Enter Seed", ui.SeedMenu);
        Btn("Tutorials", top.transform, "Tutorials", ui.Tutorials);
        Btn("Settings", top.transform, "Settings", ui.Settings);
        Btn("Controls", top.transform, "Controls", ui.Controls);
        Btn("Credits", top.transform, "Credits", ui.Credits);
        Btn("Quit", top.transform, "Quit", ui.QuitGame);

        // The in-game screen sits under the top screen.
        MenuGroup main = Screen("MainUI", c, "main", "top");
        ui.mainUI = main.gameObject;
        main.firstSelected = Btn("MenuButton", main.transform, "Menu", game.GoMenu);
        Transform tools = Obj("Tools", main.transform, default(Vector3), true).transform;
        // The toggles are wrapped in lambdas, so they fit UnityAction whatever their own
        // signatures are.
        game.button_spectro = Btn("SpectrogramButton", tools, "Spectrograph", () => game.ToggleSpectrogram()).gameObject;
        game.button_zoomCam = Btn("MountedCameraButton", tools, "Digital Camera", () => game.ToggleZoomCam()).gameObject;
        game.button_gyro = Btn("GyroButton", tools, "Gyroscope", () => game.ToggleGyroReadout()).gameObject;
        game.button_xray = Btn("XRayButton", tools, "X-Ray", () => game.ToggleXRay()).gameObject;
        game.button_combination = Btn("CombinationButton", tools, "Combination Note", () => game.ToggleCombination()).gameObject;
        // A bare UI object between the combination note button and the stopwatch button.
        game.toolUI_divider = Obj("ToolDivider", tools, default(Vector3), true);
        game.button_stopwatch = Btn("StopwatchButton", tools, "Stopwatch", () => game.ToggleStopwatch()).gameObject;
        SeedDisplayPanel gameSeed = Add<SeedDisplayPanel>("GameSeedPanel", main.transform);
        gameSeed.seedText = Text("GameSeedText", gameSeed.transform);

        // Tutorial panel, with the glossary links that show the annotations.
        ui.tutorialPanel = Obj("TutorialPanel", main.transform, default(Vector3), true);
        ui.tutorialScroll = ui.tutorialPanel.AddComponent<ScrollRect>();
        ui.tutorialTitleText = Text("TutorialTitle", ui.tutorialPanel.transform);
        ui.tutorialText = Text("TutorialText", ui.tutorialPanel.transform, "", new Vector3(100, 900, 0));
        // The link clicker sits on the tutorial text itself. That is the text Program's "link"
        // command gets by the name TutorialText.
        TMProLinkClicker clicker = ui.tutorialText.gameObject.AddComponent<TMProLinkClicker>();
        ui.nextTutorialButton = Btn("NextTutorial", ui.tutorialPanel.transform, "Next", ui.NextTutorial).gameObject;
        ui.prevTutorialButton = Btn("PreviousTutorial", ui.tutorialPanel.transform, "Previous", ui.PreviousTutorial).gameObject;
        // Hide Labels calls the clicker's HideAll.
        Btn("HideAnnotations", ui.tutorialPanel.transform, "Hide Labels", clicker.HideAll);
        // These annotations hang under the safe, not the canvas. They reuse parts built above: the
        // nose with the lever, the fence bar and fence with FenceLooker, the cam pin with the cam,
        // and the contact area with CamFence.
        Transform notes = Obj("Annotations", safeRoot).transform;
        clicker.an_Dial = Annotation("an_Dial", notes, "Dial", safe.dial);
        clicker.an_Lever = Annotation("an_Lever", notes, "Lever", lever.leverObj);
        clicker.an_Nose = Annotation("an_Nose", notes, "Lever nose", lever.leverObj);
        clicker.an_FenceBar = Annotation("an_FenceBar", notes, "Fence bar", lever.fenceLookerObj);
        clicker.an_Fence = Annotation("an_Fence", notes, "Fence", lever.fenceLookerObj);
        clicker.an_Cam = Annotation("an_Cam", notes, "Cam", safe.cam.transform);
        clicker.an_CamPin = Annotation("an_CamPin", notes, "Cam pin", safe.cam.transform);
        clicker.an_ContactArea = Annotation("an_ContactArea", notes, "Contact area", camFence);
        clicker.an_Bolt = Annotation("an_Bolt", notes, "Bolt", lever.boltObj);

        // Tool wheel: up-left gyroscope, left spectrograph, up camera, up-right x-ray, right note, down stopwatch.
        ToolWheel toolWheel = Add<ToolWheel>("ToolWheel", c);
        GameObject wheelPanel = Obj("ToolWheelPanel", toolWheel.transform, default(Vector3), true);
        // Only the panel is listed to show with the wheel.
        toolWheel.showWhenVisible = new[] { wheelPanel };
        toolWheel.pointerImg = Add<Image>("ToolWheelPointer", wheelPanel.transform);
        toolWheel.pointerTransform = toolWheel.pointerImg.transform;
        // Close only hides the wheel.
        Button close = Btn("ToolWheelClose", wheelPanel.transform, "Close", () => toolWheel.SetVisible(false));
        toolWheel.centerButton = close.gameObject;
        // Each tool button runs its toggle and then hides the wheel, so choosing a tool also
        // closes it.
        UnityAction Tool(UnityAction toggle) { return () => { toggle(); toolWheel.SetVisible(false); }; }
        // Close comes first, then the six tools in the same order as the tool bar.
        toolWheel.buttons = new[] {
            close,
            Btn("ToolSpectrogram", wheelPanel.transform, "Spectrograph", Tool(() => game.ToggleSpectrogram())),
            Btn("ToolMountedCamera", wheelPanel.transform, "Digital Camera", Tool(() => game.ToggleZoomCam())),
            Btn("ToolGyro", wheelPanel.transform, "Gyroscope", Tool(() => game.ToggleGyroReadout())),
            Btn("ToolXRay", wheelPanel.transform, "X-Ray", Tool(() => game.ToggleXRay())),
            Btn("ToolCombination", wheelPanel.transform, "Combination Note", Tool(() => game.ToggleCombination())),
            Btn("ToolStopwatch", wheelPanel.transform, "Stopwatch", Tool(() => game.ToggleStopwatch())),
        };

        // Lock generator
        MenuGroup gen = Screen("LockGenerator", c, "generateNewLock", "top");
        ui.lockGenerationUI = gen.gameObject;
        Transform g = gen.transform;
        gen.firstSelected = Btn("Generate", g, "Generate", generator.SubmitNewLockToGenerate);
        Btn("GeneratorCancel", g, "Cancel", generator.CancelLockGeneration);
        Btn("GeneratorSeed", g, "Seed", ui.SeedMenu);
        // Each display text is the label of its "+" button, so that button's caption is what the
        // generator updates. The "-" buttons keep fixed labels.
        generator.minWheelsText = Btn("MinWheelsUp", g, "+", () => generator.ChangeMinWheels(1)).GetComponentInChildren<TextMeshProUGUI>();
        Btn("MinWheelsDown", g, "-", () => generator.ChangeMinWheels(-1));
        generator.maxWheelsText = Btn("MaxWheelsUp", g, "+", () => generator.ChangeMaxWheels(1)).GetComponentInChildren<TextMeshProUGUI>();
        Btn("MaxWheelsDown", g, "-", () => generator.ChangeMaxWheels(-1));
        generator.wheelScaleRangeText = Btn("ScaleRangeUp", g, "+", () => generator.ChangeScaleRange(1)).GetComponentInChildren<TextMeshProUGUI>();
        Btn("ScaleRangeDown", g, "-", () => generator.ChangeScaleRange(-1));
        // These three buttons start with empty labels, and their label texts are handed to the
        // generator.
        generator.scaleAscensionText = Btn("Ascension", g, "", generator.ToggleAscension).GetComponentInChildren<TextMeshProUGUI>();
        generator.toleranceText = Btn("Tolerance", g, "", generator.ToggleTolerance).GetComponentInChildren<TextMeshProUGUI>();
        generator.moveableFliesText = Btn("WheelFlies", g, "", generator.ToggleMoveableFlies).GetComponentInChildren<TextMeshProUGUI>();
        generator.showCombinationText = Text("ShowCombinationText", g);
        // Wires one "allow" button: its label goes out as the text field, and a new Image child
        // goes out as the icon.
        Button AllowButton(string n, UnityAction a, out TextMeshProUGUI text, out Image icon)
        {
            Button b = Btn(n, g, "", a);
            text = b.GetComponentInChildren<TextMeshProUGUI>();
            icon = Add<Image>(n + "Icon", b.transform);
            return b;
        }
        AllowButton("AllowSpectrograph", generator.ToggleAllowSpectrograph, out generator.allowSpectroText, out generator.allowSpectroIcon);
        AllowButton("AllowDigitalCamera", generator.ToggleAllowDigitalCam, out generator.allowCamText, out generator.allowCamIcon);
        AllowButton("AllowGyroscope", generator.ToggleAllowGyro, out generator.allowGyroText, out generator.allowGyroIcon);
        AllowButton("AllowXRay", generator.ToggleAllowXray, out generator.allowxrayText, out generator.allowxrayIcon);
        AllowButton("AllowCombinationNote", generator.ToggleAllowCombination, out generator.allowpostitText, out generator.allowpostitIcon);
        Button messageButton = Btn("SealMessage", g, "Seal a Message", generator.ToggleMessagePanel);
        generator.messagePanel = Obj("MessagePanel", g, default(Vector3), true);
        generator.messageInput = Field("MessageField", generator.messagePanel.transform);
        // Every edit of the message calls MessageEdit; the new text itself is dropped.
        generator.messageInput.onValueChanged.AddListener(text => generator.MessageEdit());
        // On cancel, the field's InputFieldDetector is set to select the Seal a Message button.
        generator.messageInput.gameObject.AddComponent<InputFieldDetector>().selectOnCancel = messageButton;
        // The panel is hidden until toggled.
        generator.messagePanel.SetActive(false);

        // Seed screen
        MenuGroup seedMenu = Screen("SeedMenu", c, "seed", "top");
        ui.lockSeedMenu = seedMenu.gameObject;
        generator.seedField = Field("SeedField", seedMenu.transform);
        Button go = Btn("SeedGo", seedMenu.transform, "Open This Lock", generator.InputRNGSeed);
        // Cancelling out of the seed field is set to select the Open This Lock button.
        generator.seedField.gameObject.AddComponent<InputFieldDetector>().selectOnCancel = go;
        seedMenu.firstSelected = generator.seedField;
        // Back uses CancelLockGeneration, the same call as the generator screen's Cancel.
        Btn("SeedBack", seedMenu.transform, "Back", generator.CancelLockGeneration);
        // The text is created active, reading "Invalid seed".
        generator.invalidSeedText = Text("InvalidSeedText", seedMenu.transform, "Invalid seed");

        // Tutorials
        MenuGroup tutorials = Screen("TutorialsMenu", c, "tutorials", "top");
        ui.tutorialsMenu = tutorials.gameObject;
        ui.tutorialMenu = tutorials;
        ui.tutorialListHolder = Obj("TutorialList", tutorials.transform, default(Vector3), true).transform;
        ui.tutorialsBackButton = Btn("TutorialsBack", tutorials.transform, "Back", ui.GoToTopMenu);
        // Kept under the inactive Prefabs root and given no action.
        Button tutorialButton = Btn("TutorialButton", prefabs, "", null);
        ui.buttonPrefab = tutorialButton.gameObject;
        ui.tutorials = Tutorials();
        // The first tutorial is "The Dial".
        ui.firstTutorial = ui.tutorials[0];

        // Settings screens
        MenuGroup set = Screen("SettingsMenu", c, "settings", "top", true);
        ui.settingsMenu = set.gameObject;
        set.firstSelected = Btn("AudioSettings", set.transform, "Audio", ui.SettingsAudio);
        Btn("RumbleSettings", set.transform, "Rumble", ui.SettingsRumble);
        Btn("GraphicsSettings", set.transform, "Graphics", ui.SettingsGraphics);
        Btn("DisplaySettings", set.transform, "Display", ui.SettingsDisplay);
        Btn("SettingsBack", set.transform, "Back", ui.GoToTopMenu);

        MenuGroup audio = Screen("AudioMenu", c, "settingsAudio", "settings");
        ui.settingsMenu_Audio = audio.gameObject;
        // Each audio slider spans 0 to 1 and calls its own SettingsScript method, ignoring the
        // value passed.
        settings.slider_volOverall = Sld("VolumeOverall", audio.transform, 0, 1, v => settings.ChangeVolumeOverall());
        settings.slider_volContacts = Sld("VolumeContacts", audio.transform, 0, 1, v => settings.ChangeVolumeContacts());
        settings.slider_volWheels = Sld("VolumeWheels", audio.transform, 0, 1, v => settings.ChangeVolumeWheels());
        settings.slider_volScrape = Sld("VolumeScrape", audio.transform, 0, 1, v => settings.ChangeVolumeScrape());
        audio.firstSelected = settings.slider_volOverall;
        Btn("AudioBack", audio.transform, "Back", ui.Settings);

        MenuGroup rumbleMenu = Screen("RumbleMenu", c, "settingsRumble", "settings");
        ui.settingsMenu_Rumble = rumbleMenu.gameObject;
        Transform r = rumbleMenu.transform;
        // The gamepad dropdown is created with no options.
        rumble.gamepadDropdown = Drop("GamepadDropdown", r);
        rumbleMenu.firstSelected = rumble.gamepadDropdown;
        // All seven rumble sliders call the same RumbleStrengthChange.
        settings.slider_rumbleOverall = Sld("RumbleStrength", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumbleContactHigh = Sld("RumbleContactHigh", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumbleContactLow = Sld("RumbleContactLow", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumblePickupHigh = Sld("RumblePickupHigh", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumblePickupLow = Sld("RumblePickupLow", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumbleScrapeHigh = Sld("RumbleScrapeHigh", r, 0, 1, v => settings.RumbleStrengthChange());
        settings.slider_rumbleScrapeLow = Sld("RumbleScrapeLow", r, 0, 1, v => settings.RumbleStrengthChange());
        Btn("RumbleReset", r, "Reset to Default", settings.ResetRumbleToDefault);
        Btn("RumbleBack", r, "Back", ui.Settings);

        MenuGroup graphics = Screen("GraphicsMenu", c, "settingsGraphics", "settings", true);
        ui.settingsMenu_Graphics = graphics.gameObject;
        Transform gr = graphics.transform;
        // The + and - buttons step quality by one across the five named levels.
        graphics.firstSelected = Btn("QualityUp", gr, "+", () => settings.QualityChange(1));
        Btn("QualityDown", gr, "-", () => settings.QualityChange(-1));
        settings.qualityText = Text("QualityText", gr);
        settings.ambientOcclusionText = Btn("AmbientOcclusion", gr, "", settings.ToggleAO).GetComponentInChildren<TextMeshProUGUI>();
        settings.motionBlurText = Btn("MotionBlur", gr, "", settings.ToggleMotionBlur).GetComponentInChildren<TextMeshProUGUI>();
        // Render scale runs from 0.3 to 1 and UI scale from 0.5 to 2. Program's "show" prints
        // ScalableBufferManager's width scale factor.
        settings.renderScaleSlider = Sld("RenderScale", gr, 0.3f, 1, v => settings.SetRenderScale());
        settings.slider_UIScale = Sld("UIScale", gr, 0.5f, 2, v => settings.UIScaleChange());
        Btn("GraphicsBack", gr, "Back", ui.Settings);

        MenuGroup display = Screen("DisplayMenu", c, "settingsDisplay", "settings", true);
        ui.settingsMenu_Display = display.gameObject;
        Transform d = display.transform;
        // The resolution dropdown is created with no options.
        settings.resolutionsDropdown = Drop("ResolutionDropdown", d);
        display.firstSelected = settings.resolutionsDropdown;
        settings.screenModeDropdown = Drop("ScreenModeDropdown", d, "Exclusive Fullscreen", "Fullscreen Window", "Windowed");
        // These two lists are shared by the PC and mobile dropdowns.
        string[] vsync = { "Every V Blank", "Every Second V Blank", "Don't Sync" };
        string[] rates = { "None", "60", "30", "15" };
        settings.pcvSyncDropdown = Drop("VSyncDropdown", d, vsync);
        // Only this dropdown and the mobile frame rate dropdown get change listeners here.
        settings.pcvSyncDropdown.onValueChanged.AddListener(v => settings.UpdateVsyncFramerateDisplay());
        settings.pcFrameRateDropdown = Drop("FrameRateDropdown", d, rates);
        Btn("ApplyDisplay", d, "Apply", settings.ApplyResolution);
        Btn("DisplayBack", d, "Back", ui.Settings);
        Transform mobile = Obj("MobileOptions", d, default(Vector3), true).transform;
        settings.mobilevSyncDropdown = Drop("MobileVSyncDropdown", mobile, vsync);
        settings.mobileFrameRateDropdown = Drop("MobileFrameRateDropdown", mobile, rates);
        settings.mobileFrameRateDropdown.onValueChanged.AddListener(v => settings.SetMobileFrameRate());
        // The mobile options start hidden.
        mobile.gameObject.SetActive(false);

        MenuGroup controls = Screen("ControlsMenu", c, "controls", "top");
        ui.rebindMenu = controls.gameObject;
        // One line per control from a fresh scheme: its name, then its keys, negative keys and
        // mouse axes, comma-separated. For example: "Zoom: Equals, Minus, Mouse ScrollWheel".
        Text("ControlsList", controls.transform, string.Join("\n", Controls().controls.Select(k =>
            k.name + ": " + string.Join(", ", k.keys.Concat(k.negativeKeys).Select(x => x.ToString()).Concat(k.mouseAxes)))));
        controls.firstSelected = Btn("ControlsBack", controls.transform, "Back", ui.GoToTopMenu);

        MenuGroup credits = Screen("CreditsMenu", c, "credits", "top");
        ui.credits = credits.gameObject;
        Text("CreditsText", credits.transform, "A safe-cracking game.");
        credits.firstSelected = Btn("CreditsBack", credits.transform, "Back", ui.GoToTopMenu);

        // The win screen sits under the top screen.
        MenuGroup winMenu = Screen("WinMenu", c, "win", "top");
        ui.winMenu = winMenu.gameObject;
        Text("WinTitle", winMenu.transform, "Safe Cracked!");
        win.timeText = Text("WinTime", winMenu.transform);
        win.aidsText = Text("WinAids", winMenu.transform);
        win.seedText = Text("WinSeed", winMenu.transform);
        win.messagePanel = Obj("WinMessagePanel", winMenu.transform, default(Vector3), true);
        win.messageText = Text("WinMessage", win.messagePanel.transform);
        SeedDisplayPanel winSeed = Add<SeedDisplayPanel>("WinSeedPanel", winMenu.transform);
        winSeed.seedText = Text("WinSeedPanelText", winSeed.transform);
        winMenu.firstSelected = Btn("WinNewLock", winMenu.transform, "New Lock", ui.NewLock);
        Btn("WinBackToSafe", winMenu.transform, "Back to the Safe", ui.Play);
        Btn("WinTop", winMenu.transform, "Main Menu", ui.GoToTopMenu);

        // Both seed panels are listed: the one on the in-game screen and the one on the win
        // screen.
        ui.seedDisplayPanels = new[] { gameSeed, winSeed };
        ui.fpsDisplay = Add<CurrentFPSDisplay>("FPSDisplay", c);
        ui.fpsDisplay.fpsText = Text("FPSText", ui.fpsDisplay.transform);
        // Nothing is listed for removal on mobile. The touch controls are listed for non-mobile.
        ui.destroyIfMobile = new GameObject[0];
        ui.destroyIfNotMobile = new[] { Obj("TouchControls", c, default(Vector3), true) };
    }

    /// <summary>The second scene: a small 3D menu moved with Up/Down, Submit runs the item's action.</summary>
    public static void BuildCustomMenu(UnityAction play)
    {
        GameObject root = Obj("CustomMenuScene", null);
        // This scene gets its own scheme, separate from the main scene's.
        root.AddComponent<TouchControlExample>().controlScheme = Controls();
        CustomMenu menu = root.AddComponent<CustomMenu>();
        menu.cam = Obj("MenuCamera", null, new Vector3(0, 0, -5)).AddComponent<Camera>().transform;
        menu.cursor = Obj("MenuCursor", null).transform;
        List<CustomMenuItem> items = new List<CustomMenuItem>();
        void Item(string n, UnityAction action)
        {
            // Items stack downward one unit apart in build order: Play at 0, Credits at -1 and
            // Quit at -2.
            float y = -items.Count;
            CustomMenuItem item = Obj(n, root.transform, new Vector3(0, y, 0)).AddComponent<CustomMenuItem>();
            item.highlight = Obj(n + "Highlight", item.transform);
            Label(n + "Label", item.highlight.transform, "> " + n);
            // Each item's view point sits 4 units in front of it at z -4, and its cursor target 1
            // unit to the left.
            item.camTargetPos = Obj(n + "View", item.transform, new Vector3(0, 0, -4)).transform;
            item.cursorTarget = Obj(n + "Cursor", item.transform, new Vector3(-1, 0, 0)).transform;
            // Each item gets a new UnityEvent carrying the given action.
            item.onSelect = new UnityEvent();
            item.onSelect.AddListener(action);
            items.Add(item);
        }
        // Program passes a callback that only sets its flag, so choosing Play leads Program to
        // build the main scene after the current frame.
        Item("Play", play);
        Item("Credits", () => Debug.Log("A safe-cracking game."));
        Item("Quit", Application.Quit);
        // The links wrap around. With three items, Play's item above is Quit and Quit's item below
        // is Play.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].itemAbove = items[(i + items.Count - 1) % items.Count];
            items[i].itemBelow = items[(i + 1) % items.Count];
        }
        // Play is the current item at the start.
        menu.currentMenuItem = items[0];
    }
}
