// Stand-in for TextMesh Pro's input field (no Unity here): text whose changes raise onValueChanged; SetTextAndNotify is what a player typing and leaving the field does.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        string current = "";

        // As in TextMesh Pro, setting a different text raises onValueChanged (not onEndEdit).
        public string text
        {
            get { return current; }
            set
            {
                value = value ?? "";
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }

        // For the start: the text typed in (onValueChanged when it differs), then the edit ends (onEndEdit).
        public void SetTextAndNotify(string typed)
        {
            text = typed;
            onEndEdit.Invoke(current);
        }
    }
}
