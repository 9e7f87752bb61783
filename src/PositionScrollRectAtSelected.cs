/*
 * Keeps a vertical ScrollRect's selected item in view. On start it scrolls a dropdown list to its
 * current value, and each frame, if the last input came from keys or buttons rather than the
 * mouse, it scrolls to the EventSystem's selected object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class PositionScrollRectAtSelected : MonoBehaviour {
    public bool dropdownMenu = true;
    private const float SCROLL_MARGIN = 0.3f;
    private ScrollRect sr;
    bool usingMouse = true;
    Vector3 lastMousePos;

    public void Awake() {
        sr = gameObject.GetComponent<ScrollRect>();
    }

    private void Start(){
        if(dropdownMenu){
            // The item for option value v is read from content child v+1, and the scroll is
            // skipped when that child doesn't exist.
            TMP_Dropdown dd = transform.parent.GetComponent<TMP_Dropdown>();
            if(dd.value + 1 < sr.content.childCount){
                ScrollToRectTransform(sr.content.GetChild(dd.value + 1).GetComponent<RectTransform>());
            }   
        }
        lastMousePos = Input.mousePosition;
    }

    private void Update() {
        if(dropdownMenu){
            // Holding the active menu's cancel delay at 2 keeps its Cancel check from firing while
            // this list exists.
            UIStuff.activeMenu.framesTillAllowCancel = 2;
        }
        if(Sinput.GetButtonDown("Up") || Sinput.GetButtonDown("Down") || Sinput.GetButtonDown("Left") || Sinput.GetButtonDown("Right")){
            usingMouse = false;
        }
        if(lastMousePos != Input.mousePosition){
            usingMouse = true;
        }
        if(Input.GetKeyDown(KeyCode.Mouse0)){
            usingMouse = true;
        }
        lastMousePos = Input.mousePosition;
        if(!usingMouse && EventSystem.current.currentSelectedGameObject != null){
            ScrollToRectTransform(EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>(), false);
        }
    }

    void ScrollToRectTransform(RectTransform rt, bool useOvershoot = true) {
        if (!rt.IsChildOf(transform)) {
            return;
        }
        float contentHeight = sr.content.rect.height;
        float viewportHeight = sr.viewport.rect.height;
        float rtPosY = rt.localPosition.y;
        float selMax = rtPosY + viewportHeight / 2f;
        float selMin = rtPosY - viewportHeight / 2f;
        // Visible window in content-local y, with 0 at the top and y falling downward: at
        // normalized y 1 it spans -viewport..0, and at 0 it spans -content..-content+viewport.
        float maxScrolled = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
        float minScrolled = maxScrolled + viewportHeight;
        float desiredMaxScroll;
        if (selMax > minScrolled) {// Scroll up
            if (useOvershoot) {
                desiredMaxScroll = selMax - viewportHeight + rt.rect.height * SCROLL_MARGIN;
            }
            else {
                desiredMaxScroll = selMax - viewportHeight;
            }
        }
        else if (selMin < maxScrolled) {// scroll down
            if (useOvershoot) {
                desiredMaxScroll = selMin - rt.rect.height * SCROLL_MARGIN;
            }
            else {
                desiredMaxScroll = selMin;
            }
        }
        else {
            return;
        }
        // Inverts the window formula. Example: content 1000, viewport 200, at the top, item y
        // -500, no overshoot: selMin -600 is below -200, so (-600+1000)/800 gives 0.5.
        float posOut = (desiredMaxScroll + contentHeight) / (contentHeight - viewportHeight);
        sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(posOut));
    }
}
