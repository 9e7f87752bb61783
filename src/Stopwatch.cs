/*
 * Counts elapsed play time while timing is on and no menu is open, and shows it on four
 * TextMeshPro fields. Update folds whole minutes and hours out of a running seconds value each
 * frame. StartTime and StopTime only flip the flag that Update checks, and ResetTime zeroes every
 * counter and redraws. SaveTime and LoadTime carry the same fields through PlayerPrefs and the
 * timing flag through SessionKeeper. GetWinTime turns them into one string.
 */
using System.Globalization;
using UnityEngine;
using TMPro;

public class Stopwatch : MonoBehaviour {

    /// <summary>
    /// Running seconds within the current minute, kept below 60 by Update. Its whole part becomes
    /// secondsCount and its fraction becomes millisecs.
    /// </summary>
    float seconds = 0;
    float millisecs;

    int secondsCount = 0;
    int minutesCount = 0;
    int hoursCount = 0;

    public TextMeshPro tmp_millisecs;
    public TextMeshPro tmp_secs;
    public TextMeshPro tmp_mins;
    public TextMeshPro tmp_hrs;

    bool timing = false;

    void Start() {
        ResetTime();
    }

    void Update () {
        if (timing) {
            if (UIStuff.inMenu == false) {
                // Frame time builds up only outside menus, so opening a menu pauses the clock.
                // Example: 59.8 plus a 0.5 s frame gives 60.3. The loop below takes 60 off and
                // adds a minute, which leaves millisecs at 0.3 and secondsCount at 0.
                seconds += Time.deltaTime;
                while (seconds >= 60f) {
                    seconds -= 60f;
                    minutesCount++;
                    while (minutesCount >= 60) {
                        minutesCount -= 60;
                        hoursCount ++;
                    }
                }
                millisecs = seconds - (Mathf.Floor(seconds));
                secondsCount = Mathf.FloorToInt(seconds);
                UpdateDisplay();
            }
        }
	}

    void UpdateDisplay() {
        tmp_millisecs.text = DecimalOnly(millisecs);
        tmp_secs.text = DoubleDigit(secondsCount);
        tmp_mins.text = DoubleDigit(minutesCount);
        tmp_hrs.text = hoursCount.ToString();
    }

    /// <summary>
    /// Pads a single digit with a leading zero: 7 gives "07", and 42 stays "42".
    /// </summary>
    public string DoubleDigit(int num) {
        if (num >= 10) {
            return num.ToString();
        } else {
            return "0" + num.ToString();
        }
    }

    /// <summary>
    /// Returns the three digits after the decimal point, e.g. 0.345 gives "345", and 0.9996 gives
    /// "999" rather than rounding up to "000"; invariant culture keeps the separator a '.' on
    /// every locale.
    /// </summary>
    public string DecimalOnly(float num) {
        string s = Mathf.Min(num, 0.999f).ToString("F3", CultureInfo.InvariantCulture);
        if (s.Contains(".")) {
            s = s.Substring(s.IndexOf('.')+1);
            while (s.Length < 3) {
                s += "0";
            }
            return s;
        } else {
            return "000";
        }
    }
    
    public void ResetTime() {
        millisecs = 0;
        seconds = 0;
        secondsCount = 0;
        minutesCount = 0;
        hoursCount = 0;
        UpdateDisplay();
    }
    public void StartTime() {
        timing = true;
    }
    public void StopTime() {
        timing = false;
    }

    public string GetWinTime() {
        string s = "";
        // Hours appear only when nonzero, as "hr" for one and "hrs" for more. For example, 1 h 2
        // min 5.25 s gives "1 hr 02:05.250".
        if (hoursCount > 1) {
            s = hoursCount.ToString() + " hrs ";
        }
        if (hoursCount == 1) {
            s = hoursCount.ToString() + " hr ";
        }
        s += DoubleDigit(minutesCount) + ":" + DoubleDigit(secondsCount) + "." + DecimalOnly(millisecs);

        return s;
    }

    public void SaveTime() {
        PlayerPrefs.SetFloat("time_ms", millisecs);
        PlayerPrefs.SetFloat("time_s", seconds);
        PlayerPrefs.SetInt("time_secs", secondsCount);
        PlayerPrefs.SetInt("time_mins", minutesCount);
        PlayerPrefs.SetInt("time_hrs", hoursCount);
        SessionKeeper.SetBool("timing", timing);
    }

    public void LoadTime() {
        // Each key falls back to 0 when it was never saved, which matches a reset clock.
        millisecs = PlayerPrefs.GetFloat("time_ms", 0);
        seconds = PlayerPrefs.GetFloat("time_s", 0);
        secondsCount = PlayerPrefs.GetInt("time_secs", 0);
        minutesCount = PlayerPrefs.GetInt("time_mins", 0);
        hoursCount = PlayerPrefs.GetInt("time_hrs", 0);
        timing = SessionKeeper.GetBool("timing", false);
        UpdateDisplay();
    }
}
