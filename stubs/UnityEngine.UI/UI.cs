// Stand-in for Unity's UnityEngine.UI (no Unity here): selectables with navigation, buttons, sliders, images and scroll views, without a layout engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        // Automatic: the EventSystem moves to the previous/next selectable sibling.
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };

        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Set minValue/maxValue before value: value is clamped to them when set.
    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool notify)
        {
            input = Mathf.Clamp(input, minValue, maxValue);
            if (input == current) return;
            current = input;
            if (notify) onValueChanged.Invoke(current);
        }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content, viewport;
        Vector2 position = new Vector2(0, 1);

        // Kept as set (clamped to 0..1); vertically the content is moved to show it: 1 puts the
        // content's top (y 0) at the viewport's top, 0 scrolls it up by content - viewport height.
        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (content == null || viewport == null) return;
                Vector3 p = content.localPosition;
                p.y = (1 - position.y) * Mathf.Max(0, content.rect.height - viewport.rect.height);
                content.localPosition = p;
            }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }
    }

    public static class LayoutRebuilder
    {
        // No layout engine: nothing to rebuild.
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
