using UnityEngine;
using TMPro;

/// <summary>
/// The win screen: time, aids used, seed and the sealed message of the cracked lock.
/// </summary>
public class WinUI : MonoBehaviour
{
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI aidsText;
    public TextMeshProUGUI seedText;
    public TextMeshProUGUI messageText;
    public GameObject messagePanel;
    public AudioSource audioSource;
    public AudioClip winSound;

    /// <summary>
    /// live is true when the safe was just cracked (plays the sound), false when a cracked session
    /// is resumed.
    /// </summary>
    public void WinNow(bool live)
    {
        UIStuff.instance.ChangeUI("win");
        SafeLock l = SafeLock.instance;
        GameControl g = GameControl.instance;
        timeText.text = l.stopwatch.GetWinTime();

        string aids = "";
        if (g.spectroUsed) { aids += "Spectrograph\n"; }
        if (g.zoomcamUsed) { aids += "Digital Camera\n"; }
        if (g.gyroUsed) { aids += "Gyroscope\n"; }
        if (g.xrayUsed) { aids += "X-Ray\n"; }
        if (g.combinationUsed) { aids += "Combination Note\n"; }
        aidsText.text = aids == "" ? "None" : aids.TrimEnd('\n');

        string seed = l.lockSettings.seed ?? "";
        seedText.text = seed;
        // The sealed message is whatever follows the first '&', readable only with this seed.
        int amp = seed.IndexOf('&');
        bool sealedMessage = amp >= 0 && amp + 1 < seed.Length;
        messagePanel.SetActive(sealedMessage);
        if (sealedMessage)
        {
            messageText.text = Sobscure.SeededDecrypt(l.activeSeedNum, seed.Substring(amp + 1));
        }

        if (live)
        {
            audioSource.PlayOneShot(winSound);
        }
    }
}
