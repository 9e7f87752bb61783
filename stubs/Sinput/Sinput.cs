// Stand-in for the Sinput input library (no Unity here): named controls of the loaded ControlScheme, read from the Input stand-in's keys and mouse axes.
using System.Collections.Generic;
using UnityEngine;
using SinputSystems;

public static class Sinput
{
    public static float mouseSensitivity = 1f;
    // No gamepad sends input here.
    public static bool usingGamepadRightNow = false;

    static List<Control> controls = new List<Control>();
    static Dictionary<string, float> pressTimes = new Dictionary<string, float>();
    static float resetUntil = -1;

    // No rebinding is kept here, so loadCustomControls changes nothing.
    public static void LoadControlScheme(ControlScheme scheme, bool loadCustomControls)
    {
        controls = scheme.controls;
        pressTimes.Clear();
        resetUntil = -1;
    }

    // Everything reads as released for 0.15 s from now.
    public static void ResetInputs() { resetUntil = Time.time + 0.15f; }

    // null for an unknown name, and for every name while inputs are reset.
    static Control Find(string name)
    {
        if (Time.time < resetUntil) return null;
        foreach (Control c in controls)
            if (c.name == name) return c;
        return null;
    }

    // down: pressed this frame; otherwise held.
    static bool Any(KeyCode[] keys, bool down)
    {
        foreach (KeyCode k in keys)
            if (down ? Input.GetKeyDown(k) : Input.GetKey(k)) return true;
        return false;
    }

    public static bool GetButton(string name) { Control c = Find(name); return c != null && Any(c.keys, false); }
    public static bool GetButtonDown(string name) { Control c = Find(name); return c != null && Any(c.keys, true); }

    // Down this frame, then while held: after 0.4 s and every 0.1 s after that.
    public static bool GetButtonDownRepeating(string name)
    {
        if (GetButtonDown(name)) { pressTimes[name] = Time.time; return true; }
        if (!GetButton(name)) { pressTimes.Remove(name); return false; }
        float since;
        if (!pressTimes.TryGetValue(name, out since)) pressTimes[name] = since = Time.time;
        return Repeats(Time.time - since) > Repeats(Time.time - Time.deltaTime - since);
    }

    static int Repeats(float held)
    {
        held += 0.0001f; // float steps of deltaTime land just short of 0.4, 0.5, ...
        return held < 0.4f ? 0 : 1 + (int)((held - 0.4f) / 0.1f);
    }

    // Keys: positive minus negative (-1..1); mouse axes are added on top, unclamped.
    public static float GetAxis(string name)
    {
        Control c = Find(name);
        if (c == null) return 0;
        float v = (Any(c.keys, false) ? 1 : 0) - (Any(c.negativeKeys, false) ? 1 : 0);
        foreach (string axis in c.mouseAxes) v += Input.GetAxis(axis) * mouseSensitivity;
        return v;
    }

    // False when a mouse axis of the control moved this frame (a per-frame delta, not a rate).
    public static bool PrefersDeltaUse(string name)
    {
        Control c = Find(name);
        if (c != null)
            foreach (string axis in c.mouseAxes)
                if (Input.GetAxis(axis) != 0) return false;
        return true;
    }
}
