using UnityEngine;
using TMPro;

/// <summary>
/// Shows the measured frame rate, averaged over half a second of real time.
/// </summary>
public class CurrentFPSDisplay : MonoBehaviour
{
    static CurrentFPSDisplay _instance;

    /// <summary>
    /// Falls back to UIStuff's reference, since the display is hidden on menus without FPS.
    /// </summary>
    public static CurrentFPSDisplay instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CurrentFPSDisplay>();
            }
            if (_instance == null)
            {
                _instance = UIStuff.instance.fpsDisplay;
            }
            return _instance;
        }
    }

    public TextMeshProUGUI fpsText;

    int frames;
    float elapsed;

    void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= 0.5f)
        {
            fpsText.text = "FPS: " + Mathf.RoundToInt(frames / elapsed);
            frames = 0;
            elapsed = 0;
        }
    }

    /// <summary>
    /// Restarts the measure, e.g. after a graphics setting changed.
    /// </summary>
    public void ResetStuff()
    {
        frames = 0;
        elapsed = 0;
        fpsText.text = "FPS: --";
    }
}
