// Stand-in for the Sinput input library's SinputSystems.ControlScheme (no Unity here): named controls bound to keys (mouse buttons are KeyCode.Mouse0..) and Input axes.
using System.Collections.Generic;
using UnityEngine;

namespace SinputSystems
{
    public class ControlScheme : ScriptableObject
    {
        public List<Control> controls = new List<Control>();
    }

    public class Control
    {
        public string name;
        public KeyCode[] keys = new KeyCode[0];          // held = pressed; the positive side of an axis
        public KeyCode[] negativeKeys = new KeyCode[0];  // the negative side of an axis
        public string[] mouseAxes = new string[0];       // Input axes, e.g. "Mouse Horizontal", "Mouse ScrollWheel"
    }
}
