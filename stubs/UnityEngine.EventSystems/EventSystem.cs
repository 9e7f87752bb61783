// Stand-in for Unity's UnityEngine.EventSystems (no Unity here): the UI selection, a pointer flag the start sets, and the input module's keyboard navigation and Submit read through Sinput.
using UnityEngine.UI;
using TMPro;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        // No layout engine: the start sets this while its pointer is on a UI element.
        public bool pointerOverUI;
        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        void Awake() { current = this; }
        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }

        /// <summary>
        /// Arrow navigation only ever steps a selected Slider with Left and Right in this stub,
        /// while Unity's Slider takes Up and Down when its direction is vertical.
        /// </summary>
        void Update()
        {
            if (selected == null || !selected.activeInHierarchy) return;
            Selectable s = selected.GetComponent<Selectable>();
            if (s == null) return;
            // Set when the selection is an item of an open dropdown list.
            TMP_Dropdown list = s is TMP_Dropdown ? null : s.GetComponentInParent<TMP_Dropdown>();
            if (Sinput.GetButtonDown("Submit"))
            {
                if (!s.interactable) return;
                if (s is Button) ((Button)s).onClick.Invoke();
                else if (s is TMP_Dropdown) ((TMP_Dropdown)s).Show();
                else if (list != null) list.Pick(s.transform.GetSiblingIndex() - 1);
                return;
            }
            if (list != null && Sinput.GetButtonDown("Cancel")) { list.Hide(); return; }

            int dir = Sinput.GetButtonDownRepeating("Up") ? 0 : Sinput.GetButtonDownRepeating("Down") ? 1
                : Sinput.GetButtonDownRepeating("Left") ? 2 : Sinput.GetButtonDownRepeating("Right") ? 3 : -1;
            if (dir < 0) return;
            if (s is Slider && dir >= 2)
            {
                Slider slider = (Slider)s;
                if (s.interactable) slider.value += (dir == 2 ? -0.1f : 0.1f) * (slider.maxValue - slider.minValue);
                return;
            }
            Navigation nav = s.navigation;
            Selectable next = null;
            // For Automatic mode Unity looks for the nearest selectable on screen in the pressed
            // direction; this stub has no layout, so it walks siblings in child order.
            if (nav.mode == Navigation.Mode.Explicit)
                next = dir == 0 ? nav.selectOnUp : dir == 1 ? nav.selectOnDown : dir == 2 ? nav.selectOnLeft : nav.selectOnRight;
            else if (nav.mode == Navigation.Mode.Automatic || nav.mode == (dir < 2 ? Navigation.Mode.Vertical : Navigation.Mode.Horizontal))
            {
                // Up/Left: the previous usable sibling; Down/Right: the next.
                Transform parent = s.transform.parent;
                int step = dir % 2 == 0 ? -1 : 1;
                for (int i = s.transform.GetSiblingIndex() + step; parent != null && next == null && i >= 0 && i < parent.childCount; i += step)
                {
                    Selectable c = parent.GetChild(i).GetComponent<Selectable>();
                    if (c != null && c.interactable && c.gameObject.activeInHierarchy) next = c;
                }
            }
            if (next != null && next.gameObject.activeInHierarchy) next.Select();
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
