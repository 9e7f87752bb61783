/*
 * Turns clicks on links in a TextMeshProUGUI text into show/hide toggles for annotation objects.
 * OnPointerClick finds the link under the pointer, reads its ID and flips the active state of the
 * matching annotation, so a second click on the same link hides it again. Some IDs act on objects
 * held here. Others loop over every wheel in SafeLock.instance.wheels and flip that wheel's own
 * annotation objects. HideAll turns every annotation here off and asks each wheel to hide its own.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class TMProLinkClicker : MonoBehaviour, IPointerClickHandler {

    private TextMeshProUGUI pTextMeshPro;
    private Canvas pCanvas;
    private Camera pCamera;
    private int pCurrentLink = -1;
    private List<Color32[]> pOriginalVertexColors = new List<Color32[]>();

    public bool isLinkHighlighted
    {
        get { return pCurrentLink != -1; }
    }

    public GameObject an_Dial;
    public GameObject an_Lever;
    public GameObject an_Nose;
    public GameObject an_FenceBar;
    public GameObject an_Fence;
    public GameObject an_Cam;
    public GameObject an_CamPin;
    public GameObject an_ContactArea;
    public GameObject an_Bolt;

    public void HideAll() {
        an_Dial.SetActive(false);
        an_Lever.SetActive(false);
        an_Nose.SetActive(false);
        an_FenceBar.SetActive(false);
        an_Fence.SetActive(false);
        an_Cam.SetActive(false);
        an_CamPin.SetActive(false);
        an_ContactArea.SetActive(false);
        an_Bolt.SetActive(false);

        for (int i = 0; i < SafeLock.instance.wheels.Length; i++) {
            SafeLock.instance.wheels[i].HideAnnotations();
        }
    }

    /// <summary>
    /// Screen Space Overlay canvases need a null camera for the pointer hit test in OnPointerClick.
    /// Other render modes use the canvas's world camera.
    /// </summary>
    protected virtual void Awake() {
        pTextMeshPro = GetComponent<TextMeshProUGUI>();
        pCanvas = GetComponentInParent<Canvas>();

        if (pCanvas.renderMode == RenderMode.ScreenSpaceOverlay) {
            pCamera = null;
        } else {
            pCamera = pCanvas.worldCamera;
        }
    }

    public void OnPointerClick(PointerEventData eventData) {

        // Fetches the text component again if the cached reference is null.
        if (pTextMeshPro == null) {
            pTextMeshPro = GetComponent<TextMeshProUGUI>();
        }

        //find the index of the link under the pointer
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);

        // FindIntersectingLink returns -1 when no link is under the pointer, and then the click
        // does nothing. The test uses Input.mousePosition, not the position carried by eventData.
        if (linkIndex != -1) {
            //grabs the link id from the hovered link
            string linkID = pTextMeshPro.textInfo.linkInfo[linkIndex].GetLinkID();

            //performs a certain function depending on which link has been found
            if (linkID == "dial") {
                an_Dial.SetActive(!an_Dial.activeSelf);
            }
            
            if (linkID == "lever") {
                an_Lever.SetActive(!an_Lever.activeSelf);
            }
            if (linkID == "leverNose") {
                an_Nose.SetActive(!an_Nose.activeSelf);
            }
            // The two fence objects flip together, but each from its own state. They stay in step
            // only if they start in step, as they do after HideAll.
            if (linkID == "leverFence") {
                an_FenceBar.SetActive(!an_FenceBar.activeSelf);
                an_Fence.SetActive(!an_Fence.activeSelf);
            }
            
            if (linkID == "cam") {
                an_Cam.SetActive(!an_Cam.activeSelf);
            }
            // Toggles the cam's pin and also every wheel's pin, so one click marks all the pins at
            // once.
            if (linkID == "pin") {
                an_CamPin.SetActive(!an_CamPin.activeSelf);

                for (int i = 0; i < SafeLock.instance.wheels.Length; i++) {
                    SafeLock.instance.wheels[i].an_Pin.SetActive(!SafeLock.instance.wheels[i].an_Pin.activeSelf);
                }
            }

            // Flips three objects per wheel: an_Fly, an_FlyBlockA and an_FlyBlockB.
            if (linkID == "fly") {
                for (int i = 0; i < SafeLock.instance.wheels.Length; i++) {
                    SafeLock.instance.wheels[i].an_Fly.SetActive(!SafeLock.instance.wheels[i].an_Fly.activeSelf);
                    SafeLock.instance.wheels[i].an_FlyBlockA.SetActive(!SafeLock.instance.wheels[i].an_FlyBlockA.activeSelf);
                    SafeLock.instance.wheels[i].an_FlyBlockB.SetActive(!SafeLock.instance.wheels[i].an_FlyBlockB.activeSelf);
                }
            }
            if (linkID == "wheel") {
                for (int i = 0; i < SafeLock.instance.wheels.Length; i++) {
                    SafeLock.instance.wheels[i].an_Wheel.SetActive(!SafeLock.instance.wheels[i].an_Wheel.activeSelf);
                }
            }
            if (linkID == "wheelGate") {
                for (int i = 0; i < SafeLock.instance.wheels.Length; i++) {
                    SafeLock.instance.wheels[i].an_Gate.SetActive(!SafeLock.instance.wheels[i].an_Gate.activeSelf);
                }
            }
            

            if (linkID == "contactArea") {
                an_ContactArea.SetActive(!an_ContactArea.activeSelf);
            }
            
            if (linkID == "bolt") {
                an_Bolt.SetActive(!an_Bolt.activeSelf);
            }
        }
    }
}
