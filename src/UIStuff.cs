/*
 * Drives the menus and the camera that frames them. ChangeUI takes a screen key and hides every
 * panel. It then shows the panel for that key, picks a camera viewpoint and activates the matching
 * MenuGroup from allMenus. It also sets inMenu, which is false only on "main". Update eases the
 * real camera toward that viewpoint and, with a gamepad, restores focus when nothing is selected.
 * Start removes objects meant for the other platform, opens the top menu and builds one button per
 * tutorial with looping up/down navigation. The button methods route through ChangeUI and
 * SafeLock.instance.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class UIStuff : MonoBehaviour {
    static UIStuff _instance;

    /// <summary>
    /// ChangeUI searches this list for a MenuGroup whose thisMenu equals the new screen key. The
    /// loop does not stop early, so the last match wins.
    /// </summary>
    public static List<MenuGroup> allMenus = new List<MenuGroup>();
    /// <summary>
    /// Null after a switch to a key that no MenuGroup in allMenus claims.
    /// </summary>
    public static MenuGroup activeMenu;
    public static bool inMenu = true; //used for disabling player's ability to control lock

    public SeedDisplayPanel[] seedDisplayPanels;
    public CurrentFPSDisplay fpsDisplay;

    //UI
    //=======================================================================
    public GameObject lockGenerationUI;
    public GameObject lockSeedMenu;
    public GameObject mainUI;
    public GameObject credits;
    public GameObject settingsMenu;
    public GameObject settingsMenu_Audio;
    public GameObject settingsMenu_Rumble;
    public GameObject settingsMenu_Graphics;
    public GameObject settingsMenu_Display;
    public GameObject topMenu;
    public GameObject rebindMenu;
    public GameObject tutorialsMenu;
    public GameObject winMenu;
    public GameObject gameLogo;

    //tutorial menu
    //========================================
    public LockSettings[] tutorials;
    public GameObject buttonPrefab;
    public Transform tutorialListHolder;
    public MenuGroup tutorialMenu;
    public Selectable tutorialsBackButton;

    public GameObject[] destroyIfNotMobile;
    public GameObject[] destroyIfMobile;

    public LockSettings firstTutorial;
    public GameObject tutorialPanel;
    public GameObject nextTutorialButton;
    public GameObject prevTutorialButton;
    public ScrollRect tutorialScroll;
    public TextMeshProUGUI tutorialText;
    public TextMeshProUGUI tutorialTitleText;

    //=======================================================================

    //making the camera move around
    //===============================================================
    Transform targetCam;
    /// <summary>
    /// Progress of the current camera move. It is 0 when ChangeUI runs and 1 at the end. Update
    /// raises it by 2 per second, so each move takes half a second.
    /// </summary>
    float camLerp = 0;
    public Transform realCamera;
    public Transform cam_game;
    public Transform cam_topMenu;
    public Transform cam_newLock;
    public Transform cam_credits;
    public Transform cam_settings;
    public Transform cam_controls;
    public Transform cam_tutorials;
    public Transform cam_win;

    /// <summary>
    /// Camera pose captured when ChangeUI runs, used as the start of the blend in Update.
    /// </summary>
    Vector3 camFromPos;
    Quaternion camFromRot;
    public AnimationCurve camTransitionCurve;
    //===============================================================

    public static UIStuff instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<UIStuff>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Key of the screen now shown. It starts as "top", and only ChangeUI changes it.
    /// </summary>
    string currentUI = "top";

    public void ChangeUI(string nextUI) {
        // An empty key leaves everything as it is. Any other unknown key hides all panels, sends
        // the camera to cam_topMenu, leaves activeMenu null and sets inMenu true.
        if (nextUI == "") { return; }
        currentUI = nextUI;
        
        // Every panel is switched off first, so exactly one panel ends up on, or none for an
        // unknown key.
        lockGenerationUI.SetActive(false);
        mainUI.SetActive(false);
        credits.SetActive(false);
        topMenu.SetActive(false);
        rebindMenu.SetActive(false);
        tutorialsMenu.SetActive(false);
        winMenu.SetActive(false);
        settingsMenu.SetActive(false);
        settingsMenu_Audio.SetActive(false);
        settingsMenu_Rumble.SetActive(false);
        settingsMenu_Graphics.SetActive(false);
        settingsMenu_Display.SetActive(false);
        lockSeedMenu.SetActive(false);

        if (currentUI == "top") {
            topMenu.SetActive(true);
        }
        if (currentUI == "main") {
            mainUI.SetActive(true);
        }
        if (currentUI == "generateNewLock") {
            lockGenerationUI.SetActive(true);
        }
        if (currentUI == "credits") {
            credits.SetActive(true);
        }
        if (currentUI == "controls") {
            rebindMenu.SetActive(true);
        }
        if (currentUI == "tutorials") {
            tutorialsMenu.SetActive(true);
        }
        if (currentUI == "win") {
            winMenu.SetActive(true);
        }
        if (currentUI == "settings") {
            settingsMenu.SetActive(true);
        }
        if (currentUI == "settingsAudio") {
            settingsMenu_Audio.SetActive(true);
        }
        if (currentUI == "settingsRumble") {
            settingsMenu_Rumble.SetActive(true);
        }
        if (currentUI == "settingsGraphics") {
            settingsMenu_Graphics.SetActive(true);
        }
        if (currentUI == "settingsDisplay") {
            settingsMenu_Display.SetActive(true);
        }
        if (currentUI == "seed") {
            lockSeedMenu.SetActive(true);
        }

        
        gameLogo.SetActive(false);
        if (currentUI == "top" || currentUI == "credits") {
            gameLogo.SetActive(true);
        }

        //move the camera towards the new menu's viewpoint
        //=======================================
        targetCam = cam_topMenu;
        // cam_topMenu, set just above, is the viewpoint for keys not listed below. The start pose
        // comes from the real camera as it is now, so a switch in the middle of a move carries on
        // from where the camera is instead of jumping.
        camLerp = 0;
        camFromPos = realCamera.position;
        camFromRot = realCamera.rotation;
        if (currentUI == "top") {
            targetCam = cam_topMenu;
        }
        if (currentUI == "main") {
            targetCam = cam_game;
        }
        if (currentUI == "generateNewLock") {
            targetCam = cam_newLock;
        }
        if (currentUI == "seed") {
            targetCam = cam_newLock;
        }
        if (currentUI == "controls") {
            targetCam = cam_controls;
        }
        if (currentUI == "credits") {
            targetCam = cam_credits;
        }
        if (currentUI == "tutorials") {
            targetCam = cam_tutorials;
        }
        if (currentUI == "win") {
            targetCam = cam_win;
        }
        if (
            currentUI == "settings" || 
            currentUI == "settingsAudio" || 
            currentUI == "settingsGraphics" || 
            currentUI == "settingsDisplay" ||
            currentUI == "settingsRumble"
            ) {
            targetCam = cam_settings;
        }
        


        // The lock generator is told whether the seed screen is open, which is true only for
        // "seed".
        LockGeneratorUI.instance.inSeedMenu = currentUI == "seed";

        activeMenu = null;
        //activate the menu's system
        for (int i = 0; i < allMenus.Count; i++) {
            if (allMenus[i].thisMenu == currentUI) {
                activeMenu = allMenus[i];
            }
        }

        // The FPS readout follows the opened menu's showFPS flag. With no matching menu, it keeps
        // its present state.
        if (activeMenu != null) {
            activeMenu.OpenMenu();
            if (activeMenu.showFPS) {
                fpsDisplay.gameObject.SetActive(true);
                fpsDisplay.ResetStuff();
            } else {
                fpsDisplay.gameObject.SetActive(false);
            }
        }

        if (currentUI == "settingsRumble") {
            ForceFeedback.instance.UpdateGamepadDropdown();
        }

        // Player control of the lock is blocked on every screen but "main". Stopwatch and
        // ToolWheel also read this flag to pause.
        inMenu = currentUI != "main";
    }

    void Start() {
        // Keeps only the objects for the platform that GlobalStuff.IsMobile reports, and destroys
        // the set meant for the other one.
        if (!GlobalStuff.IsMobile()) {
            for (int i = 0; i < destroyIfNotMobile.Length; i++) {
                Destroy(destroyIfNotMobile[i]);
            }
        } else {
            for (int i = 0; i < destroyIfMobile.Length; i++) {
                Destroy(destroyIfMobile[i]);
            }
        }

        // This call also sets targetCam, which Update reads. Unity runs Start before the first
        // Update, so targetCam is set before it is first used.
        ChangeUI("top");


        //add buttons to the tutorial list
        //================================================
        foreach (Transform t in tutorialListHolder) {
            // Destroy takes effect at the end of the frame. The old children can therefore be
            // walked while they are removed, and the new buttons sit beside them until then.
            Destroy(t.gameObject);
        }

        List<Selectable> allButtons = new List<Selectable>();

        for (int i = 0; i < tutorials.Length; i++) {
            Button b = Instantiate(buttonPrefab).GetComponent<Button>();
            b.transform.SetParent(tutorialListHolder, false);
            
            b.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = tutorials[i].tutorialName;

            // The first tutorial button becomes the menu's default focus, unless one was already
            // set.
            if (tutorialMenu.firstSelected == null) {
                tutorialMenu.firstSelected = b;
            }

            // A copy per button, so each delegate keeps its own index.
            int tutIndex = i;
            b.onClick.AddListener(() => BeginTutorial(tutIndex));


            allButtons.Add(b);
        }

        //link up the buttons to each other for vertical navigation
        for (int i = 0; i < allButtons.Count; i++) {
            // Navigation is explicit and wraps through the back button. With three tutorials,
            // going down runs back, 0, 1, 2, back, and going up runs the reverse. With one
            // tutorial, both its up and down lead to the back button.
            Navigation thisNav = new Navigation();
            thisNav.mode = Navigation.Mode.Explicit;


            if (i == 0) {
                //first button
                thisNav.selectOnUp = tutorialsBackButton;
            } else {
                thisNav.selectOnUp = allButtons[i - 1];
            }
            if (i >= allButtons.Count-1) {
                thisNav.selectOnDown = tutorialsBackButton;
            } else {
                thisNav.selectOnDown = allButtons[i + 1];
            }

            allButtons[i].navigation = thisNav;
        }

        // The back button closes the loop: up goes to the last tutorial and down to the first.
        Navigation backNav = new Navigation();
        backNav.mode = Navigation.Mode.Explicit;

        backNav.selectOnUp = allButtons[allButtons.Count - 1];
        backNav.selectOnDown = allButtons[0];
        tutorialsBackButton.navigation = backNav;
    }

    //button functions for UI stuff
    //===========================================================
    public void GoToTopMenu() {
        ChangeUI("top");
    }
    /// <summary>
    /// Locks whose settings are not winnable return to the tutorial list. Otherwise a cracked safe
    /// shows the win screen, and anything else shows the top menu.
    /// </summary>
    public void GoToTopMenuFromGame() {

        if (!SafeLock.instance.lockSettings.winnable) {
            ChangeUI("tutorials");
            return;
        }

        if (SafeLock.instance.safeHasBeenCracked) {
            ChangeUI("win");
        } else {
            ChangeUI("top");
        }
    }
    public void Play() {
        // Hides the tool wheel so it is not left open when play starts.
        ToolWheel.instance.SetVisible(false);
        ChangeUI("main");
    }
    public void NewLock() {
        ChangeUI("generateNewLock");
    }
    public void SeedMenu() {
        ChangeUI("seed");
    }
    public void Tutorials() {
        ChangeUI("tutorials");
    }
    public void BeginTutorial(int ls) {
        // The current focus is stored on the menu that is active now, before ChangeUI replaces
        // activeMenu. Coming back then puts focus on the tutorial that was picked.
        if (EventSystem.current.currentSelectedGameObject != null) {
            activeMenu.lastSelected = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
        }
        ChangeUI("main");
        // The chosen settings are applied after the switch to the game screen. The lock is then
        // rebuilt and the camera reset.
        SafeLock.instance.lockSettings = tutorials[ls];
        SafeLock.instance.BuildLock();
        GameControl.instance.ResetCamera();
    }
    public void Controls() {
        ChangeUI("controls");
    }
    public void Credits() {
        ChangeUI("credits");
    }
    public void Settings() {
        ChangeUI("settings");
    }
    public void QuitGame() {
        Application.Quit();
    }
    public void SettingsAudio() {
        ChangeUI("settingsAudio");
    }
    public void SettingsRumble() {
        ChangeUI("settingsRumble");
    }
    public void SettingsGraphics() {
        ChangeUI("settingsGraphics");
    }
    public void SettingsDisplay() {
        ChangeUI("settingsDisplay");
    }
    //===========================================================

    public void TutorialDisplay(LockSettings lockSettings) {
        // Null or empty text hides the panel and skips the rest.
        if (lockSettings.tutorialText == null || lockSettings.tutorialText == "") {
            tutorialPanel.SetActive(false);
            return;
        } else {
            tutorialPanel.SetActive(true);
        }

        // The next and previous buttons appear only when the settings link to another tutorial.
        // NextTutorial and PreviousTutorial follow those same links.
        nextTutorialButton.SetActive(lockSettings.nextTutorial != null);
        prevTutorialButton.SetActive(lockSettings.prevTutorial != null);

        tutorialText.text = lockSettings.tutorialText;
        tutorialTitleText.text = lockSettings.tutorialName;
        // A value of 1 scrolls the text back to the top for each new tutorial.
        tutorialScroll.verticalNormalizedPosition = 1;
    }
    public void NextTutorial() {
        // Swaps in the linked settings and rebuilds the lock from them.
        SafeLock.instance.lockSettings = SafeLock.instance.lockSettings.nextTutorial;
        SafeLock.instance.BuildLock();
    }
    public void PreviousTutorial() {
        SafeLock.instance.lockSettings = SafeLock.instance.lockSettings.prevTutorial;
        SafeLock.instance.BuildLock();
    }


    void Update() {
        // With a gamepad the cursor hides. In a menu with nothing selected, focus goes back to the
        // last stored item, or else to the menu's first item, so directional input has something
        // to move from.
        if (Sinput.usingGamepadRightNow) {
            Cursor.visible = false;
            if (inMenu && EventSystem.current.currentSelectedGameObject == null) {
                if (activeMenu.lastSelected != null) {
                    activeMenu.lastSelected.Select();
                } else {
                    activeMenu.firstSelected.Select();
                }
            }
        } else {
            Cursor.visible = true;
        }

        // Example: after 0.25 s camLerp is 0.5, and the blend weight is the curve's value at 0.5.
        // From 0.5 s on, it stays at 1.
        camLerp += Time.deltaTime * 2;
        camLerp = Mathf.Min(camLerp, 1);

        float calcLerp = 1f;
        // Once the move is done, the weight is exactly 1 whatever the curve's last value, so the
        // camera rests on the target pose.
        if (camLerp < 1) {
            calcLerp = camTransitionCurve.Evaluate(camLerp);
        }

        realCamera.position = Vector3.Lerp(camFromPos, targetCam.position, calcLerp);
        realCamera.rotation = Quaternion.Slerp(camFromRot, targetCam.rotation, calcLerp);
    }
}
