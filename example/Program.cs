// The start: builds the scene, runs frames at a fixed deltaTime and reads the player's commands
// from standard input, one a line (see README.md). The stand-in speaker's lines print as they play.
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set only by the custom menu's Play item, and read and cleared only in Frames, so the switch
    /// to the main scene happens between frames rather than inside the menu's own callback.
    /// </summary>
    static bool loadMain;

    public static int Main(string[] args)
    {
        string scene = "main";
        // Each flag needs a value after it, so the bound stops one short of the end and a trailing
        // flag with no value is ignored. A non-numeric seed makes int.Parse throw here, outside
        // the command loop's catch.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs") PlayerPrefs.path = args[i + 1];
            if (args[i] == "--scene") scene = args[i + 1];
            if (args[i] == "--random-seed") Random.InitState(int.Parse(args[i + 1]));
        }
        // Any scene name other than "custom" builds the main scene. The callback only sets a flag,
        // so nothing is rebuilt while the menu is still running.
        if (scene == "custom") Scene.BuildCustomMenu(() => loadMain = true);
        else Scene.BuildMain();
        Engine.LoadScene();
        // One frame runs before the first command is read, so the scene's scripts have already had
        // a frame.
        Frames(1);

        string line;
        // Stops at the end of input, or once a command has led Engine to quit.
        while (!Engine.quit && (line = System.Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped.
            if (line == "" || line.StartsWith("#")) continue;
            // The line splits into at most three parts: the command, its first argument and the
            // rest of the line kept whole. So "type SeedField hello world" passes "hello world" as
            // one piece. Any exception, such as a missing argument or an unknown name, prints "? "
            // with its message, and the loop reads the next line.
            try { Run(line.Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries)); }
            catch (System.Exception e) { System.Console.WriteLine("? " + e.Message); }
        }
        // Quits at the end of input unless the game has already quit.
        if (!Engine.quit) Application.Quit();
        return 0;
    }

    static void Frames(int n)
    {
        // The quit check runs before every frame, so a long "frames" or "wait" stops early once
        // the game quits.
        for (int i = 0; i < n && !Engine.quit; i++)
        {
            Engine.Frame();
            // The scene switch is handled after the frame that set the flag has finished. The main
            // scene is built after Engine.Reset and loaded before the next frame runs.
            if (loadMain)
            {
                loadMain = false;
                Engine.Reset();
                Scene.BuildMain();
                Engine.LoadScene();
            }
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// The parse ignores case, so "space" and "Space" both give KeyCode.Space. An unknown name
    /// throws, and the command loop reports it.
    /// </summary>
    static KeyCode Key(string s) { return (KeyCode)System.Enum.Parse(typeof(KeyCode), s, true); }

    /// <summary>An object by name, active ones first, or an active button by its label.</summary>
    static GameObject Find(string name)
    {
        // Three passes, in order. First, the last active object with that name. Second, the first
        // active selectable whose child text equals the name. Third, the last object of that name,
        // even an inactive one. Example: "click New Lock" matches no object name, so the second
        // pass finds the button labelled "New Lock". Of the two buttons with that label, only the
        // one on the active screen qualifies.
        GameObject g = Engine.sceneObjects.LastOrDefault(o => o.name == name && o.activeInHierarchy)
            ?? Engine.sceneObjects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Selectable>() != null
                && o.GetComponentInChildren<TMP_Text>() != null && o.GetComponentInChildren<TMP_Text>().text == name)
            ?? Engine.sceneObjects.LastOrDefault(o => o.name == name);
        if (g == null) throw new System.ArgumentException("nothing named " + name);
        return g;
    }

    static T Get<T>(string name)
    {
        // Throws when the object exists but lacks a T, so commands such as "slider" report a
        // message instead of acting on null.
        T c = Find(name).GetComponent<T>();
        if (c == null) throw new System.ArgumentException(name + " is no " + typeof(T).Name);
        return c;
    }

    static void Run(string[] a)
    {
        // Rejoins every word after the command, for names with spaces. "click Open This Lock"
        // splits into "click", "Open" and "This Lock", and rest becomes "Open This Lock".
        string rest = a.Length > 1 ? string.Join(" ", a.Skip(1)) : "";
        switch (a[0])
        {
            case "press": Input.SetKey(Key(a[1]), true); Frames(1); break;
            case "release": Input.SetKey(Key(a[1]), false); Frames(1); break;
            // The key is down for one frame and up on the next, so scripts see the press and the
            // release in separate frames.
            case "tap": Input.SetKey(Key(a[1]), true); Frames(1); Input.SetKey(Key(a[1]), false); Frames(1); break;
            case "frames": Frames(int.Parse(a[1])); break;
            // Seconds become a frame count. "wait 1" at a deltaTime of 0.02 runs 50 frames.
            // Rounding means a wait under half a frame runs no frames at all.
            case "wait": Frames(Mathf.RoundToInt(Num(a[1]) / Engine.deltaTime)); break;
            // Sets an absolute screen position, unlike "move", which adds an offset.
            case "mouse": Input.MoveMouse(new Vector3(Num(a[1]), Num(a[2]))); Frames(1); break;
            case "move":
                {
                    string[] p = rest.Split(' ');
                    // "move dx dy n" spreads the offset over n frames, with n defaulting to 1.
                    // "move 100 0 4" moves 25 pixels right on each of four frames.
                    int n = p.Length > 2 ? int.Parse(p[2]) : 1;
                    Vector3 step = new Vector3(Num(p[0]), Num(p[1])) / n;
                    for (int i = 0; i < n; i++) { Input.MoveMouse(Input.mousePosition + step); Frames(1); }
                    break;
                }
            case "scroll": Input.Scroll(Num(a[1])); Frames(1); break;
            case "turn": Turn(Num(a[1])); break;
            case "click": Click(Find(rest)); break;
            case "link":
                {
                    TMP_Text text = Get<TMP_Text>(a[1]);
                    // The pointer is placed on the link before the handler runs. pointerOverUI
                    // stays set through the next frame and is cleared only after it.
                    Input.MoveMouse(text.LinkScreenPosition(a[2]));
                    EventSystem.current.pointerOverUI = true;
                    IPointerClickHandler h = text.GetComponent<IPointerClickHandler>();
                    // Only the text's own click handler is called. With no handler, the command
                    // just moves the mouse and runs a frame.
                    if (h != null) h.OnPointerClick(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
                    Frames(1);
                    EventSystem.current.pointerOverUI = false;
                    break;
                }
            case "slider": Get<Slider>(a[1]).value = Num(a[2]); Frames(1); break;
            case "dropdown": Get<TMP_Dropdown>(a[1]).value = int.Parse(a[2]); Frames(1); break;
            // "pick" goes through the dropdown's Pick with an option index, while "dropdown" only
            // assigns value.
            case "pick": Get<TMP_Dropdown>(a[1]).Pick(int.Parse(a[2])); Frames(1); break;
            case "type":
                {
                    TMP_InputField f = Get<TMP_InputField>(a[1]);
                    f.Select();
                    // The field is selected before its text changes. With no text argument, the
                    // field is emptied.
                    f.SetTextAndNotify(a.Length > 2 ? a[2] : "");
                    Frames(1);
                    break;
                }
            case "get": System.Console.WriteLine(Describe(Find(rest)) ?? rest + ": -"); break;
            case "show": Show(); break;
            case "dial": System.Console.WriteLine("dial: " + DialReading()); break;
            case "quit": Application.Quit(); break;
            default: System.Console.WriteLine("? unknown command " + a[0]); break;
        }
    }

    /// <summary>A click: the pointer is on the UI, the object is selected and clicked.</summary>
    static void Click(GameObject g)
    {
        // Find's last pass can return an inactive object; such objects are refused here.
        if (!g.activeInHierarchy) throw new System.ArgumentException(g.name + " is not on screen");
        // Set before the click and cleared only after the frame, so scripts running in that frame
        // see the pointer as over the UI.
        EventSystem.current.pointerOverUI = true;
        Selectable s = g.GetComponent<Selectable>();
        // A disabled control throws before anything is selected or invoked.
        if (s != null && !s.interactable) throw new System.ArgumentException(g.name + " is not interactable");
        if (s != null) s.Select();
        if (g.GetComponent<Button>() != null) g.GetComponent<Button>().onClick.Invoke();
        if (g.GetComponent<TMP_Dropdown>() != null) g.GetComponent<TMP_Dropdown>().Show();
        // A clicked list item sits inside its dropdown, so GetComponentInParent finds that
        // dropdown; the dropdown itself is skipped by the gameObject check. The template Item
        // built by Scene.Drop is Content's first child, so an item at sibling index 2 picks option
        // 1.
        TMP_Dropdown list = s == null ? null : s.GetComponentInParent<TMP_Dropdown>();
        if (list != null && list.gameObject != g) list.Pick(g.transform.GetSiblingIndex() - 1);
        Frames(1);
        EventSystem.current.pointerOverUI = false;
    }

    /// <summary>Holds the right mouse button and moves the mouse sideways: left turns the dial up (positive), 100 pixels a unit.</summary>
    static void Turn(float units)
    {
        // Saved so the pointer returns to where it started once the turn is done.
        Vector3 start = Input.mousePosition;
        // Mouse1 is bound to "Horizontal Mouse Turn" in Scene.Controls. One frame with the button
        // held comes before any movement.
        Input.SetKey(KeyCode.Mouse1, true);
        Frames(1);
        float left = units;
        // Moves at most 100 pixels per frame. Turn(2.5) moves left 100, 100 and then 50 pixels
        // over three frames; a negative value moves right. The small threshold ends the loop
        // despite float rounding left in the remainder.
        while (Mathf.Abs(left) > 1e-4f && !Engine.quit)
        {
            float step = Mathf.Clamp(left, -1, 1);
            Input.MoveMouse(Input.mousePosition - new Vector3(step * 100, 0));
            Frames(1);
            left -= step;
        }
        // The button is released and a frame runs before the pointer goes back, so the return move
        // happens with the button up.
        Input.SetKey(KeyCode.Mouse1, false);
        Frames(1);
        Input.MoveMouse(start);
        Frames(1);
    }

    static string DialReading()
    {
        SafeLock l = Object.FindObjectOfType<SafeLock>();
        // 360 degrees map to 100 dial units, and Repeat wraps the result into 0 up to 100: a z
        // angle of 90 reads "25.00". Returns "-" when no SafeLock exists.
        return l == null ? "-" : Mathf.Repeat(l.dial.localEulerAngles.z / 3.6f, 100).ToString("F2", CultureInfo.InvariantCulture);
    }

    static string Describe(GameObject g)
    {
        // Checks run in a fixed order, so an object with several of these components is described
        // by the first match. Anything else falls through to the generic object line.
        if (g.GetComponent<TMP_InputField>() != null) return "field " + g.name + ": " + g.GetComponent<TMP_InputField>().text;
        if (g.GetComponent<TMP_Dropdown>() != null)
        {
            TMP_Dropdown d = g.GetComponent<TMP_Dropdown>();
            // Shows the selected index and its option text. The text is left blank when the index
            // is outside the options, and the full option list follows in brackets.
            return "dropdown " + g.name + ": " + d.value + " " + (d.value < d.options.Count ? d.options[d.value].text : "")
                + " [" + string.Join(", ", d.options.Select(o => o.text)) + "]";
        }
        if (g.GetComponent<Slider>() != null) return "slider " + g.name + ": " + g.GetComponent<Slider>().value.ToString("0.00", CultureInfo.InvariantCulture);
        if (g.GetComponent<ScrollRect>() != null) return "scroll " + g.name + ": " + g.GetComponent<ScrollRect>().verticalNormalizedPosition.ToString("0.00", CultureInfo.InvariantCulture);
        if (g.GetComponent<Shapes.Line>() != null) return "line " + g.name + ": " + g.GetComponent<Shapes.Line>().Start + " to " + g.GetComponent<Shapes.Line>().End;
        TMP_Text t = g.GetComponent<TMP_Text>();
        // Line breaks become " | " so each description stays on one output line. Alpha is shown
        // only when below 1, and never below 0.
        if (t != null) return "text " + g.name + ": " + t.text.Replace("\n", " | ") + (t.color.a < 1 ? " (alpha " + Mathf.Max(0, t.color.a).ToString("0.00", CultureInfo.InvariantCulture) + ")" : "");
        Renderer r = g.GetComponent<Renderer>();
        // "shown" needs the object to be active in the hierarchy and, if it has a Renderer, that
        // renderer to be enabled.
        return "object " + g.name + ": " + (g.activeInHierarchy && (r == null || r.enabled) ? "shown" : "hidden") + " at " + g.transform.position
            + " turned " + g.transform.eulerAngles + (r == null ? "" : " material " + r.material.name);
    }

    /// <summary>The current screen, the selected object, every visible text and field, and the dial.</summary>
    static void Show()
    {
        System.Console.WriteLine("screen: " + (UIStuff.activeMenu == null ? "-" : UIStuff.activeMenu.thisMenu));
        GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        System.Console.WriteLine("selected: " + (selected == null ? "-" : selected.name));
        // Iterates a copy of the scene list taken at the start of the loop.
        foreach (GameObject g in Engine.sceneObjects.ToList())
        {
            if (!g.activeInHierarchy) continue;
            // Lists only active fields, sliders, dropdowns and non-empty texts. Buttons appear
            // through their label texts, which are TMP_Text children.
            if (g.GetComponent<TMP_InputField>() != null || g.GetComponent<Slider>() != null || g.GetComponent<TMP_Dropdown>() != null
                || (g.GetComponent<TMP_Text>() != null && g.GetComponent<TMP_Text>().text != ""))
                System.Console.WriteLine(Describe(g));
        }
        System.Console.WriteLine("dial: " + DialReading());
        System.Console.WriteLine("render scale: " + ScalableBufferManager.widthScaleFactor.ToString("0.00", CultureInfo.InvariantCulture));
    }
}
