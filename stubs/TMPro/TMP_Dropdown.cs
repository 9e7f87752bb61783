// Stand-in for TextMesh Pro's dropdown (no Unity here): options and a clamped value; Show builds the list from the template, one item under another, and picking an item sets the value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        // The list's root: the ScrollRect object; its content holds the item template as child 0.
        public RectTransform template;
        public TMP_Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        List<OptionData> optionList = new List<OptionData>();
        int current;
        GameObject list;

        public List<OptionData> options
        {
            get { return optionList; }
            set { optionList = value; RefreshShownValue(); }
        }

        public int value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        // As the real one: no change with no options, else clamped to 0..options.Count-1.
        void Set(int input, bool notify)
        {
            if (input == current || optionList.Count == 0) return;
            current = Mathf.Clamp(input, 0, optionList.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(current);
        }

        void RefreshShownValue()
        {
            if (captionText != null && current < optionList.Count) captionText.text = optionList[current].text;
        }

        public void Show()
        {
            if (list != null || template == null || optionList.Count == 0) return;
            list = Instantiate(template.gameObject, transform);
            list.name = "Dropdown List";
            list.SetActive(true);
            ScrollRect scroll = list.GetComponentInChildren<ScrollRect>(true);
            RectTransform content = scroll.content;
            GameObject itemTemplate = content.GetChild(0).gameObject;
            itemTemplate.SetActive(false); // stays as child 0; the items are its clones
            float height = ((RectTransform)itemTemplate.transform).rect.height;
            Selectable[] items = new Selectable[optionList.Count];
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Instantiate(itemTemplate, content);
                item.name = "Item " + i + ": " + optionList[i].text;
                item.SetActive(true);
                TMP_Text label = item.GetComponentInChildren<TMP_Text>(true);
                if (label != null) label.text = optionList[i].text;
                Vector3 p = item.transform.localPosition;
                p.y = -(i * height) - height / 2;
                item.transform.localPosition = p;
                items[i] = item.GetComponent<Selectable>();
                if (items[i] == null) items[i] = item.AddComponent<Selectable>();
            }
            for (int i = 0; i < items.Length; i++)
                items[i].navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = i > 0 ? items[i - 1] : null,
                    selectOnDown = i + 1 < items.Length ? items[i + 1] : null
                };
            content.sizeDelta = new Vector2(content.sizeDelta.x, items.Length * height);
            scroll.verticalNormalizedPosition = 1;
            if (current < items.Length) items[current].Select();
        }

        // Closes the list (destroyed at the end of the frame) and selects the dropdown again.
        public void Hide()
        {
            if (list != null) Destroy(list);
            list = null;
            Select();
        }

        // Picks option index as a click or Submit on its item does: value with notify, then Hide.
        public void Pick(int index)
        {
            value = index;
            Hide();
        }
    }
}
