using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

/// <summary>
/// Gamepad rumble for the lock's events, on the gamepad picked in the rumble settings dropdown.
/// Speeds are SettingsScript.rumbleStrength times each event's low/high values.
/// </summary>
public class ForceFeedback : MonoBehaviour
{
    static ForceFeedback _instance;

    public static ForceFeedback instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ForceFeedback>();
            }
            return _instance;
        }
    }

    public TMP_Dropdown gamepadDropdown;

    const float shortRumbleTime = 0.15f;

    int gamepadIndex;
    float rumbleTimeLeft;
    float shortL, shortH;
    bool scraping;
    // Last speeds sent, so the motors are only set when they change.
    float lastL, lastH;

    void Start()
    {
        gamepadDropdown.onValueChanged.AddListener(PickGamepad);
    }

    void Update()
    {
        if (rumbleTimeLeft > 0)
        {
            rumbleTimeLeft -= Time.deltaTime;
        }
        ApplyRumble();
    }

    public void UpdateGamepadDropdown()
    {
        // Assigned as a new list so the dropdown's caption refreshes.
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        foreach (Gamepad g in Gamepad.all)
        {
            options.Add(new TMP_Dropdown.OptionData(g.displayName));
        }
        gamepadDropdown.options = options;
        gamepadIndex = Mathf.Clamp(gamepadIndex, 0, Mathf.Max(0, Gamepad.all.Count - 1));
        gamepadDropdown.SetValueWithoutNotify(gamepadIndex);
    }

    void PickGamepad(int index)
    {
        // The old gamepad is stopped; the new one gets the current speeds on the next Update.
        Gamepad old = CurrentGamepad();
        if (old != null && (lastL != 0 || lastH != 0))
        {
            old.SetMotorSpeeds(0, 0);
        }
        lastL = 0;
        lastH = 0;
        gamepadIndex = index;
    }

    public void RumbleContact()
    {
        ShortRumble(SettingsScript.rumbleContactL, SettingsScript.rumbleContactH);
    }

    public void RumblePickup()
    {
        ShortRumble(SettingsScript.rumblePickupL, SettingsScript.rumblePickupH);
    }

    /// <summary>
    /// The scrape rumble holds while on is true.
    /// </summary>
    public void RumbleScrape(bool on)
    {
        scraping = on;
        ApplyRumble();
    }

    void ShortRumble(float low, float high)
    {
        shortL = low;
        shortH = high;
        rumbleTimeLeft = shortRumbleTime;
        ApplyRumble();
    }

    Gamepad CurrentGamepad()
    {
        if (gamepadIndex < 0 || gamepadIndex >= Gamepad.all.Count)
        {
            return null;
        }
        return Gamepad.all[gamepadIndex];
    }

    /// <summary>
    /// The stronger of the short rumble and the scrape, scaled by the overall strength.
    /// </summary>
    void ApplyRumble()
    {
        float low = 0;
        float high = 0;
        if (rumbleTimeLeft > 0)
        {
            low = shortL;
            high = shortH;
        }
        if (scraping)
        {
            low = Mathf.Max(low, SettingsScript.rumbleScrapeL);
            high = Mathf.Max(high, SettingsScript.rumbleScrapeH);
        }
        low *= SettingsScript.rumbleStrength;
        high *= SettingsScript.rumbleStrength;

        Gamepad pad = CurrentGamepad();
        if (pad == null || (low == lastL && high == lastH))
        {
            return;
        }
        pad.SetMotorSpeeds(low, high);
        lastL = low;
        lastH = high;
    }
}
