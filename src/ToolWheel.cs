/*
 * Runs a radial tool menu that an input button opens and closes and held direction buttons steer.
 * SetVisible shows or hides the wheel's objects and enables only the tool buttons the current lock
 * settings allow. Update reads input each frame, aims a pointer graphic and selects the button in
 * the held direction. The static visible flag and frame counter can be read from any class without
 * a reference to the wheel.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class ToolWheel : MonoBehaviour {

    public static bool visible = false;
    /// <summary>
    /// Reset to 0 on each frame the wheel is open. After it closes it counts up to a cap of 10, so
    /// it tells how many frames ago, up to 10, the wheel was last open.
    /// </summary>
    public static int framesSinceVisible = 0;
    static ToolWheel _instance;
    public GameObject[] showWhenVisible;
    public Image pointerImg;
    public Transform pointerTransform;
    public GameObject centerButton;
    public Button[] buttons;

    /// <summary>
    /// Found once with FindObjectOfType and cached for later calls.
    /// </summary>
    public static ToolWheel instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ToolWheel>();
            }
            return _instance;
        }
    }

    void Start() {
        SetVisible(false);
    }

    public void SetVisible(bool v) {
        visible = v;
        for (int i = 0; i < showWhenVisible.Length; i++) {
            showWhenVisible[i].SetActive(visible);
        }
        if (visible) {
            buttons[1].Select();

        }

        // Buttons 1 to 6 each follow one flag of the current lock settings. Button 0, the center
        // choice, is never hidden here. Without a lock or its settings, the buttons keep their
        // present state.
        if (SafeLock.instance != null && SafeLock.instance.lockSettings != null) {
            buttons[1].gameObject.SetActive(SafeLock.instance.lockSettings.allowSpectrogram);
            buttons[2].gameObject.SetActive(SafeLock.instance.lockSettings.allowZoomCam);
            buttons[3].gameObject.SetActive(SafeLock.instance.lockSettings.allowGyroReadout);
            buttons[4].gameObject.SetActive(SafeLock.instance.lockSettings.allowXray);
            buttons[5].gameObject.SetActive(SafeLock.instance.lockSettings.allowCombination);
            buttons[6].gameObject.SetActive(SafeLock.instance.lockSettings.winnable);
        }
    }
    void Update() {
        // No wheel input is read while a menu is open.
        if (UIStuff.inMenu) { return; }

        if (Sinput.GetButtonDown("Tool Wheel Menu")) {
            SetVisible(!visible);
        }
        if (visible) {
            if (Sinput.GetButtonDown("Cancel")) {
                SetVisible(false);
            }
        }

        if (visible) {
            framesSinceVisible = 0;
        } else {
            if (framesSinceVisible < 10) {
                framesSinceVisible++;
            }
        }

        if (visible) {
            // Held buttons add up into one direction, so opposite keys cancel out. For example, Up
            // with Right gives (1, 1), which aims the pointer at 45 degrees.
            Vector3 dir = Vector3.zero;
            if (Sinput.GetButton("Left")) {
                dir.x -= 1;
            }
            if (Sinput.GetButton("Right")) {
                dir.x += 1;
            }
            if (Sinput.GetButton("Up")) {
                dir.y += 1;
            }
            if (Sinput.GetButton("Down")) {
                dir.y -= 1;
            }

            if (dir != Vector3.zero) {
                pointerImg.enabled = true;
                centerButton.SetActive(false);
                pointerTransform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);

                // Each held direction maps to one button: left 1, up-left 3, up 2, up-right 4,
                // right 5 and down 6. Down-left and down-right clear the selection.
                if (dir.x < 0) {
                    if (dir.y > 0) {
                        buttons[3].Select();
                    } else if (dir.y == 0) {
                        buttons[1].Select();
                    } else {
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                } else if (dir.x == 0) {
                    if (dir.y > 0) {
                        buttons[2].Select();
                    } else if (dir.y < 0) {
                        buttons[6].Select();
                    }
                } else {
                    if (dir.y > 0) {
                        buttons[4].Select();
                    } else if (dir.y == 0) {
                        buttons[5].Select();
                    } else {
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                }




            } else {
                // With no direction held, the pointer hides and the center button, buttons[0],
                // takes the selection.
                centerButton.SetActive(true);
                pointerImg.enabled = false;
                buttons[0].Select();
            }
        }

    }
}
