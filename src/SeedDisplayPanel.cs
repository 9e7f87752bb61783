using UnityEngine;
using TMPro;

/// <summary>
/// A panel showing the current lock's seed; UIStuff.seedDisplayPanels lists them all.
/// </summary>
public class SeedDisplayPanel : MonoBehaviour
{
    public TextMeshProUGUI seedText;

    public static void UpdateSeedDisplays(string seed)
    {
        foreach (SeedDisplayPanel p in UIStuff.instance.seedDisplayPanels)
        {
            p.seedText.text = seed;
        }
    }
}
