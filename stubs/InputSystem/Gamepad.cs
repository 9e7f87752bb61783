// Stand-in for Unity's Input System gamepads (no devices here): one connected stand-in pad that keeps its motor speeds and prints their changes through the speaker.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        public static IReadOnlyList<Gamepad> all { get; } = new Gamepad[] { new Gamepad("Stand-in Gamepad") };

        public string displayName { get; private set; }
        public float lowFrequency { get; private set; }
        public float highFrequency { get; private set; }

        Gamepad(string name) { displayName = name; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            if (lowFrequency == this.lowFrequency && highFrequency == this.highFrequency) return;
            this.lowFrequency = lowFrequency;
            this.highFrequency = highFrequency;
            Speaker.Say(lowFrequency == 0 && highFrequency == 0 ? "[rumble] " + displayName + " off"
                : string.Format(CultureInfo.InvariantCulture, "[rumble] {0} low {1:0.00} high {2:0.00}", displayName, lowFrequency, highFrequency));
        }
    }
}
