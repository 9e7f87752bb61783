/*
 * Holds the player's display, audio, quality, post-processing and controller rumble settings,
 * keeping most of them in static fields that other code reads, mirroring them in UI widgets, and
 * persisting them in PlayerPrefs. Awake calls LoadNow, which reads each saved value, shows it on
 * its slider or label without firing change events, and applies it to the canvas, AudioListener,
 * QualitySettings, the post-process profile or DownResify. Start then fills the resolution and
 * screen-mode dropdowns and maps the saved frame rate and vSync back to dropdown indices before
 * SetFrameRate applies them. Each UI handler updates its field, applies it and calls SaveNow,
 * which rewrites every setting except frame rate and vSync; those are saved only by SetFrameRate.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityPostProcessing = UnityEngine.Rendering.PostProcessing;
using System.Linq;

public class SettingsScript : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; SetFrameRate and UpdateVsyncFramerateDisplay pick the PC or mobile dropdown
    /// pair by it, while LoadNow and ApplyResolution query GlobalStuff.IsMobile() directly.
    /// </summary>
    bool isMobile;

    //res and window mode
    public TMP_Dropdown resolutionsDropdown;
    public TMP_Dropdown screenModeDropdown;
    public TMP_Dropdown pcvSyncDropdown;
    public TMP_Dropdown mobilevSyncDropdown;
    public TMP_Dropdown pcFrameRateDropdown;
    public TMP_Dropdown mobileFrameRateDropdown;
    /// <summary>
    /// Filled on first access by the resolutions property and reused after that.
    /// </summary>
    Resolution[] _resolutions;

    //float settings
    public Canvas canvas;
    public Slider slider_UIScale;
    public Slider slider_volOverall;
    public Slider slider_volContacts;
    public Slider slider_volWheels;
    public Slider slider_volScrape;

    /// <summary>
    /// Static, so these values outlive any one SettingsScript instance, and LoadNow passes them as
    /// the fallback when a PlayerPrefs key is missing.
    /// </summary>
    static float uiScale = 1f;
    public static float volumeOverall = 1f;
    public static float volumeContactPoints = 1f;
    public static float volumeWheelPickups = 1f;
    public static float volumeScraping = 1f;

    /// <summary>
    /// Index into QualitySettings.names; QualityChange clamps it to that array's range.
    /// </summary>
    static int qualityLevel = 0;
    public TextMeshProUGUI qualityText;
    public TextMeshProUGUI ambientOcclusionText;
    public TextMeshProUGUI motionBlurText;

    public Slider renderScaleSlider;

    public UnityPostProcessing.PostProcessProfile postProcessProfile;
    /// <summary>
    /// Start as true, but on mobile LoadNow falls back to false for both when nothing has been
    /// saved.
    /// </summary>
    static bool aoEnabled = true;
    static bool motionBlurEnabled = true;

    /// <summary>
    /// Used when a rumble key is missing and by ResetRumbleToDefault; the static rumble fields
    /// start at 1 but LoadNow replaces them in Awake.
    /// </summary>
    private const float rumbleStrengthDefault = 0.6f;
    private const float rumbleContactHDefault = 0.5f;
    private const float rumbleContactLDefault = 1f;
    private const float rumblePickupHDefault = 0.8f;
    private const float rumblePickupLDefault = 0.5f;
    private const float rumbleScrapeHDefault = 0.3f;
    private const float rumbleScrapeLDefault = 0.05f;

    public static float rumbleStrength = 1f;
    public static float rumbleContactH = 1f;
    public static float rumbleContactL = 1f;
    public static float rumblePickupH = 1f;
    public static float rumblePickupL = 1f;
    public static float rumbleScrapeH = 1f;
    public static float rumbleScrapeL = 1f;

    public Slider slider_rumbleOverall;
    public Slider slider_rumbleContactHigh;
    public Slider slider_rumbleContactLow;
    public Slider slider_rumblePickupHigh;
    public Slider slider_rumblePickupLow;
    public Slider slider_rumbleScrapeHigh;
    public Slider slider_rumbleScrapeLow;

    void Awake()
    {
        isMobile = GlobalStuff.IsMobile();
        LoadNow();
    }
    void Start()
    {
        ShowCurrentResolution();

        // Both hold dropdown indices, following the legend above SetFrameRate.
        int frameRateSetting = -1;
        int vSyncSetting = 3;
        // Read back the raw values SetFrameRate saved; with nothing saved, 60 fps and vSync count
        // 1 are assumed.
        int targetframerate = PlayerPrefs.GetInt("TargetFramerate", 60);

        int vsyncCount = PlayerPrefs.GetInt("vSyncCount", 1);

        // Example: a saved 30 passes the 60 check and gets index 1, then the 30 check gives index
        // 2, and it fails the 15 check, so the result is 2. A saved 0 (PC "none") or 300 (mobile
        // "none") falls to index 0.
        if (targetframerate <= 60 && targetframerate > 0)
        {
            if (targetframerate <= 60) //targetframerate <60 but not 0 or -1
            {
                frameRateSetting = 1; //60
            }
            if (targetframerate <= 30)
            {
                frameRateSetting = 2; //30
            }
            if (targetframerate <= 15)
            {
                frameRateSetting = 3; //15
            }
            
        }
        else //targetframerate == really high number
        {
            frameRateSetting = 0; //none
        }

        // vSync count 1 maps to index 0, and counts of 2 or more map to index 1.
        if (vsyncCount == 1)
        {
            vSyncSetting = 0; //1
        }
        if (vsyncCount >= 2)
        {
            vSyncSetting = 1; //2
        }

        // A non-negative first argument makes SetFrameRate write both indices into all four
        // dropdowns before reading them back and applying them.
        SetFrameRate(frameRateSetting, vSyncSetting);
        UpdateVsyncFramerateDisplay();
    }
    private void OnApplicationQuit()
    {
        SaveNow();
    }

    /// <summary>
    /// The render scale is read back from DownResify, which owns that value, rather than from a
    /// field here.
    /// </summary>
    public void SaveNow()
    {
        PlayerPrefs.SetFloat("uiScale", uiScale);
        PlayerPrefs.SetFloat("volumeOverall", volumeOverall);
        PlayerPrefs.SetFloat("volumeContactPoints", volumeContactPoints);
        PlayerPrefs.SetFloat("volumeWheelPickups", volumeWheelPickups);
        PlayerPrefs.SetFloat("volumeScraping", volumeScraping);
        PlayerPrefs.SetInt("qualityLevel", qualityLevel);
        SessionKeeper.SetBool("aoEnabled", aoEnabled);
        SessionKeeper.SetBool("motionBlurEnabled", motionBlurEnabled);
        PlayerPrefs.SetFloat("renderScaleValue", DownResify.instance.fixedScale);

        PlayerPrefs.SetFloat("rumbleStrength", rumbleStrength);
        PlayerPrefs.SetFloat("rumbleContactH", rumbleContactH);
        PlayerPrefs.SetFloat("rumbleContactL", rumbleContactL);
        PlayerPrefs.SetFloat("rumblePickupH", rumblePickupH);
        PlayerPrefs.SetFloat("rumblePickupL", rumblePickupL);
        PlayerPrefs.SetFloat("rumbleScrapeH", rumbleScrapeH);
        PlayerPrefs.SetFloat("rumbleScrapeL", rumbleScrapeL);
    }

    public void LoadNow()
    {
        // The current value is passed as the default, so a missing key leaves the setting
        // unchanged.
        uiScale                     = PlayerPrefs.GetFloat("uiScale", uiScale);
        // SetValueWithoutNotify shows the value on the slider without triggering its change
        // callback during loading.
        slider_UIScale.SetValueWithoutNotify(uiScale);
        canvas.scaleFactor          = uiScale;

        volumeOverall               = PlayerPrefs.GetFloat("volumeOverall", volumeOverall);
        volumeContactPoints         = PlayerPrefs.GetFloat("volumeContactPoints", volumeContactPoints);
        volumeWheelPickups          = PlayerPrefs.GetFloat("volumeWheelPickups", volumeWheelPickups);
        volumeScraping              = PlayerPrefs.GetFloat("volumeScraping", volumeScraping);
        slider_volOverall.SetValueWithoutNotify(volumeOverall);
        slider_volContacts.SetValueWithoutNotify(volumeContactPoints);
        slider_volWheels.SetValueWithoutNotify(volumeWheelPickups);
        slider_volScrape.SetValueWithoutNotify(volumeScraping);
        AudioListener.volume        = volumeOverall;

        // With nothing saved, the quality level active at startup is kept.
        qualityLevel                = PlayerPrefs.GetInt("qualityLevel", QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(qualityLevel);
        qualityText.text = "<size=50%>Quality:</size>\n" + QualitySettings.names[qualityLevel];
        // On mobile the fallback is false, so ambient occlusion and motion blur start off unless
        // they were saved as on; elsewhere the fallback is the current static value.
        bool aomotion = aoEnabled;
        if(GlobalStuff.IsMobile())
        {
            aomotion = false;
        }
        aoEnabled                   = SessionKeeper.GetBool("aoEnabled", aomotion);
        SetAO();
        bool motion = motionBlurEnabled;
        if (GlobalStuff.IsMobile())
        {
            motion = false;
        }
        motionBlurEnabled = SessionKeeper.GetBool("motionBlurEnabled", motion);
        SetMotionBlur();

        // The fallback is DownResify's current scale, or 0.6 on mobile devices that are not iOS.
        float t = DownResify.instance.fixedScale;
        if(GlobalStuff.IsMobile() && !GlobalStuff.isIOS) //default mobile rez is reduced
        {
            t = 0.6f;
        }
        DownResify.instance.fixedScale = PlayerPrefs.GetFloat("renderScaleValue", t);
        renderScaleSlider.SetValueWithoutNotify(DownResify.instance.fixedScale);

        rumbleStrength = PlayerPrefs.GetFloat("rumbleStrength", rumbleStrengthDefault);
        rumbleContactH = PlayerPrefs.GetFloat("rumbleContactH", rumbleContactHDefault);
        rumbleContactL = PlayerPrefs.GetFloat("rumbleContactL", rumbleContactLDefault);
        rumblePickupH = PlayerPrefs.GetFloat("rumblePickupH", rumblePickupHDefault);
        rumblePickupL = PlayerPrefs.GetFloat("rumblePickupL", rumblePickupLDefault);
        rumbleScrapeH = PlayerPrefs.GetFloat("rumbleScrapeH", rumbleScrapeHDefault);
        rumbleScrapeL = PlayerPrefs.GetFloat("rumbleScrapeL", rumbleScrapeLDefault);
        slider_rumbleOverall.SetValueWithoutNotify(rumbleStrength);
        slider_rumbleContactHigh.SetValueWithoutNotify(rumbleContactH);
        slider_rumbleContactLow.SetValueWithoutNotify(rumbleContactL);
        slider_rumblePickupHigh.SetValueWithoutNotify(rumblePickupH);
        slider_rumblePickupLow.SetValueWithoutNotify(rumblePickupL);
        slider_rumbleScrapeHigh.SetValueWithoutNotify(rumbleScrapeH);
        slider_rumbleScrapeLow.SetValueWithoutNotify(rumbleScrapeL);
    }

    /// <summary>
    /// Rebuilds the resolution list from the deduplicated resolutions, then selects the entries
    /// that match the current engine state; the mobile dropdowns copy the PC indices at the end.
    /// </summary>
    public void ShowCurrentResolution()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < resolutions.Length; i++)
        {
            options.Add(new TMP_Dropdown.OptionData(resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString()));
        }
        resolutionsDropdown.options = options;
        // Preselects the last entry so there is still a selection when no listed size equals the
        // current screen size; an exact match below overrides it.
        resolutionsDropdown.SetValueWithoutNotify(resolutionsDropdown.options.Count - 1);
        for (int i = 0; i < resolutions.Length; i++)
        {
            if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
            {
                resolutionsDropdown.SetValueWithoutNotify(i);
            }
        }

        if(Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
        {
            screenModeDropdown.SetValueWithoutNotify(0);
        }
        if(Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
        {
            screenModeDropdown.SetValueWithoutNotify(1);
        }
        if(Screen.fullScreenMode == FullScreenMode.Windowed)
        {
            screenModeDropdown.SetValueWithoutNotify(2);
        }

        if(QualitySettings.vSyncCount == 1)
        {
            pcvSyncDropdown.SetValueWithoutNotify(0);
        }
        if(QualitySettings.vSyncCount == 2)
        {
            pcvSyncDropdown.SetValueWithoutNotify(1);
        }
        // The frame-rate dropdown is only set while vSync is off; any target other than 60, 30 or
        // 15 shows index 0.
        if(QualitySettings.vSyncCount == 0)
        {
            pcvSyncDropdown.SetValueWithoutNotify(2);

            pcFrameRateDropdown.SetValueWithoutNotify(0);
            if(Application.targetFrameRate == 60)
            {
                pcFrameRateDropdown.SetValueWithoutNotify(1);
            }
            if (Application.targetFrameRate == 30)
            {
                pcFrameRateDropdown.SetValueWithoutNotify(2);
            }
            if (Application.targetFrameRate == 15)
            {
                pcFrameRateDropdown.SetValueWithoutNotify(3);
            }
        }

        mobileFrameRateDropdown.SetValueWithoutNotify(pcFrameRateDropdown.value);
        mobilevSyncDropdown.SetValueWithoutNotify(pcvSyncDropdown.value);

        UpdateVsyncFramerateDisplay();
    }
    //resolution setting is always set to the last index in resolutionsDropdown before building
    public void ApplyResolution()
    {
        // On desktop, the screen-mode index maps to a FullScreenMode and the selected resolution
        // is applied. SetFrameRate(-1, -1) then reapplies the frame rate from the current
        // dropdowns without changing them. On mobile, only the frame rate is applied.
        if (!GlobalStuff.IsMobile())
        {
            FullScreenMode f = FullScreenMode.Windowed;
            if (screenModeDropdown.value == 0)
            {
                f = FullScreenMode.ExclusiveFullScreen;
            }
            if (screenModeDropdown.value == 1)
            {
                f = FullScreenMode.FullScreenWindow;
            }
            if (screenModeDropdown.value == 2)
            {
                f = FullScreenMode.Windowed;
            }
            Debug.Log("Set resolution: " + resolutions[resolutionsDropdown.value].width.ToString() + " x " + resolutions[resolutionsDropdown.value].height.ToString() + " - " + f.ToString());
            Screen.SetResolution(resolutions[resolutionsDropdown.value].width, resolutions[resolutionsDropdown.value].height, f);

            SetFrameRate(-1, -1);
        }
        else
        {
            SetMobileFrameRate();
        }
    }

    /// <summary>
    /// Screen.resolutions can list the same width and height more than once, for example at
    /// different refresh rates, so only the first entry for each size is kept. Example: 1920x1080
    /// at 60 Hz, then 1920x1080 at 144 Hz, keeps only the 60 Hz entry.
    /// </summary>
    Resolution[] resolutions
    {
        get
        {
            if(_resolutions == null)
            {
                Resolution[] r = Screen.resolutions;
                List<Resolution> rs = new List<Resolution>();
                for (int i = 0; i < r.Length; i++)
                {
                    bool alreadyExisted = false;
                    for (int k = 0; k < i; k++)
                    {
                        if(r[i].width == r[k].width && r[i].height == r[k].height)
                        {
                            alreadyExisted = true;
                        }
                    }
                    if(!alreadyExisted)
                    {
                        rs.Add(r[i]);
                    }
                }
                _resolutions = rs.ToArray();
            }
            return _resolutions;
        }
    }

    /// <summary>
    /// The frame-rate dropdown is shown only when the vSync dropdown is at index 2, disabled.
    /// </summary>
    public void UpdateVsyncFramerateDisplay()
    {
        if (!isMobile)
        {
            pcFrameRateDropdown.gameObject.SetActive(pcvSyncDropdown.value == 2);
            LayoutRebuilder.MarkLayoutForRebuild(pcFrameRateDropdown.GetComponent<RectTransform>());
        }
        else
        {
            mobileFrameRateDropdown.gameObject.SetActive(mobilevSyncDropdown.value == 2);
            LayoutRebuilder.MarkLayoutForRebuild(mobileFrameRateDropdown.GetComponent<RectTransform>());
        }
    }

    public void SetMobileFrameRate()
    {
        SetFrameRate();
        UpdateVsyncFramerateDisplay();
    }

    //value of frameratesetting: none - 0, 60 - 1, 30 - 2, 15 - 3
    //value of vSyncSetting: vSync 1 - 0, vSync 2 - 1, disabled - 2
    void SetFrameRate(int targetFPSSetting = -1, int targetvSyncSetting = -1)
    {
        if (targetFPSSetting >= 0)
        {
            pcFrameRateDropdown.SetValueWithoutNotify(targetFPSSetting);
            mobileFrameRateDropdown.SetValueWithoutNotify(targetFPSSetting);
            pcvSyncDropdown.SetValueWithoutNotify(targetvSyncSetting);
            mobilevSyncDropdown.SetValueWithoutNotify(targetvSyncSetting);
        }

        //retrieve from frame setting dropdowns
        int fps = -1;
        // Any vSync index other than 0 or 1 leaves this at 0, which turns vSync off.
        int vSyncCount = 0;
        if (!isMobile)
        {
            if (pcFrameRateDropdown.value == 0)
            {
                fps = 0;
            }
            if (pcFrameRateDropdown.value == 1)
            {
                fps = 60;
            }
            if (pcFrameRateDropdown.value == 2)
            {
                fps = 30;
            }
            if (pcFrameRateDropdown.value == 3)
            {
                fps = 15;
            }
            if (pcvSyncDropdown.value == 0)
            {
                vSyncCount = 1;
            }
            if (pcvSyncDropdown.value == 1)
            {
                vSyncCount = 2;
            }
        }
        else
        {
            if (mobileFrameRateDropdown.value == 0)
            {
                // On mobile, "none" becomes a cap of 300 fps, while on PC it is 0.
                fps = 300;
            }
            if (mobileFrameRateDropdown.value == 1)
            {
                fps = 60;
            }
            if (mobileFrameRateDropdown.value == 2)
            {
                fps = 30;
            }
            if (mobileFrameRateDropdown.value == 3)
            {
                fps = 15;
            }
            if (mobilevSyncDropdown.value == 0)
            {
                vSyncCount = 1;
            }
            if (mobilevSyncDropdown.value == 1)
            {
                vSyncCount = 2;
            }
        }

        // The choice is saved before the vSync override below, so Start can restore the chosen
        // frame-rate option even while vSync is on.
        PlayerPrefs.SetInt("TargetFramerate", fps);
        PlayerPrefs.SetInt("vSyncCount", vSyncCount);
        
        // While vSync is on, the target frame rate is set to -1 so vSync alone paces frames.
        // Example: PC frame-rate index 2 with vSync index 0 saves 30 and 1, then applies a vSync
        // count of 1 and a target of -1.
        if(vSyncCount > 0)
        {
            fps = -1;
        }

        QualitySettings.vSyncCount = vSyncCount;
        Application.targetFrameRate = fps;

        // Called after every frame-rate, ambient occlusion and motion blur change.
        CurrentFPSDisplay.instance.ResetStuff();
    }

    public void UIScaleChange()
    {
        uiScale = slider_UIScale.value;
        canvas.scaleFactor = uiScale;
        SaveNow();
    }

    public void ChangeVolumeOverall()
    {
        volumeOverall = slider_volOverall.value;
        AudioListener.volume = volumeOverall;
        SaveNow();
    }

    public void ChangeVolumeContacts()
    {
        volumeContactPoints = slider_volContacts.value;
        SaveNow();
    }

    public void ChangeVolumeWheels()
    {
        volumeWheelPickups = slider_volWheels.value;
        SaveNow();
    }

    public void ChangeVolumeScrape()
    {
        volumeScraping = slider_volScrape.value;
        SaveNow();
    }

    public void QualityChange(int change)
    {
        // Example: at level 2, a change of +1 gives 3; at the top level, a further +1 stays
        // clamped to the last index.
        qualityLevel = Mathf.Clamp(qualityLevel + change, 0, QualitySettings.names.Length - 1);
        QualitySettings.SetQualityLevel(qualityLevel);
        qualityText.text = "<size=50%>Quality:</size>\n" + QualitySettings.names[qualityLevel];

        // Unity quality levels carry their own vSync count, so the dropdowns' vSync and frame-rate
        // choice is applied again after switching.
        SetFrameRate(); //update quality things

        SaveNow();
    }

    public void ToggleAO()
    {
        aoEnabled = !aoEnabled;
        SetAO();
        SaveNow();
        CurrentFPSDisplay.instance.ResetStuff();
    }
    void SetAO()
    {
        ambientOcclusionText.text = "<size=50%>Ambient Occlusion:</size>\n";
        if (aoEnabled) ambientOcclusionText.text += "On";
        if (!aoEnabled) ambientOcclusionText.text += "Off";

        // Toggles the AmbientOcclusion effect on the shared post-process profile asset.
        postProcessProfile.GetSetting<UnityPostProcessing.AmbientOcclusion>().active = aoEnabled;
    }

    public void ToggleMotionBlur()
    {
        motionBlurEnabled = !motionBlurEnabled;
        SetMotionBlur();
        SaveNow();
        CurrentFPSDisplay.instance.ResetStuff();
    }
    void SetMotionBlur()
    {
        motionBlurText.text = "<size=50%>Motion Blur:</size>\n";
        if (motionBlurEnabled) motionBlurText.text += "On";
        if (!motionBlurEnabled) motionBlurText.text += "Off";

        postProcessProfile.GetSetting<UnityPostProcessing.MotionBlur>().active = motionBlurEnabled;
    }

    public void SetRenderScale()
    {
        // SaveNow reads the scale back from DownResify, so it must be set there first.
        DownResify.instance.fixedScale = renderScaleSlider.value;
        SaveNow();
    }

    public void RumbleStrengthChange()
    {
        // All seven sliders are read no matter which one changed, so one handler serves all of
        // them.
        rumbleStrength = slider_rumbleOverall.value;
        rumbleContactH = slider_rumbleContactHigh.value;
        rumbleContactL = slider_rumbleContactLow.value;
        rumblePickupH = slider_rumblePickupHigh.value;
        rumblePickupL = slider_rumblePickupLow.value;
        rumbleScrapeH = slider_rumbleScrapeHigh.value;
        rumbleScrapeL = slider_rumbleScrapeLow.value;
        SaveNow();
    }

    /// <summary>
    /// Restores the constants, shows them on the sliders without firing their callbacks, and saves
    /// at once.
    /// </summary>
    public void ResetRumbleToDefault()
    {
        rumbleStrength = rumbleStrengthDefault;
        rumbleContactH = rumbleContactHDefault;
        rumbleContactL = rumbleContactLDefault;
        rumblePickupH = rumblePickupHDefault;
        rumblePickupL = rumblePickupLDefault;
        rumbleScrapeH = rumbleScrapeHDefault;
        rumbleScrapeL = rumbleScrapeLDefault;
        slider_rumbleOverall.SetValueWithoutNotify(rumbleStrength);
        slider_rumbleContactHigh.SetValueWithoutNotify(rumbleContactH);
        slider_rumbleContactLow.SetValueWithoutNotify(rumbleContactL);
        slider_rumblePickupHigh.SetValueWithoutNotify(rumblePickupH);
        slider_rumblePickupLow.SetValueWithoutNotify(rumblePickupL);
        slider_rumbleScrapeHigh.SetValueWithoutNotify(rumbleScrapeH);
        slider_rumbleScrapeLow.SetValueWithoutNotify(rumbleScrapeL);
        SaveNow();
    }
}
