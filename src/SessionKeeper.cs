/*
 * Saves the lock puzzle's state to PlayerPrefs when the application quits and restores it through
 * the static LoadSession. On quit, a lock whose settings are not winnable has its seed key
 * deleted, so the next LoadSession finds no seed and returns false. Otherwise it writes the seed,
 * the dial and camera turning, the cracked flag, each wheel's state keyed by its index, and the
 * GameControl and stopwatch state. LoadSession first reseeds Unity's Random with the active seed
 * and rebuilds the lock, and only then applies the saved values on top. Booleans are stored as 0/1
 * ints through SetBool and GetBool.
 */
using UnityEngine;

public class SessionKeeper : MonoBehaviour
{
    //the class that spans a single session, for when you actually quit the game

    public Stopwatch stopwatch;
    void OnApplicationQuit()
    {
        SafeLock l = SafeLock.instance;

        if (!l.lockSettings.winnable)
        {
            PlayerPrefs.DeleteKey("lockSeed");
            return;
        }

        PlayerPrefs.SetString("lockSeed", l.lockSettings.seed);

        SetBool("BuiltFromSeed", l.generatedFromSeed);
        PlayerPrefs.SetFloat("dialTurning", l.turning);
        PlayerPrefs.SetFloat("camTurning", l.cam.turning);
        PlayerPrefs.SetFloat("camTurningOffset", l.camTurnOffset);
        SetBool("crackedYet", l.safeHasBeenCracked);
        for (int i = 0; i < l.wheels.Length; i++)
        {
            // The wheel index is the key suffix, so LoadWheel reads it back by the same index; the
            // rebuilt lock must have its wheels in the same order.
            l.wheels[i].SaveWheel(i.ToString());
        }

        GameControl.instance.SaveSession();
        stopwatch.SaveTime();
    }

    public static bool LoadSession()
    {
        SafeLock l = SafeLock.instance;
        string safeSeedString = PlayerPrefs.GetString("lockSeed", "");
        LockSettings lockSettings;
        int seedNum;
        if(!LockSettings.FromSeed(safeSeedString, l.defaultLockSettings, out lockSettings, out seedNum))
        {
            //the seed string was not found, start a new session
            return false;
        }
        
        int activeSeedNum = LockSettings.GetActiveSeed(seedNum, safeSeedString, l.defaultLockSettings);

        lockSettings.seed = safeSeedString;
        // Reseeding happens before BuildLock, so the build runs from the active seed rather than
        // whatever state Random was left in.
        Random.InitState(activeSeedNum);

        //safe lock settings need to be loaded before anything else
        l.lockSettings = lockSettings;
        l.BuildLock();

        l.generatedFromSeed = GetBool("BuiltFromSeed", false);
        l.turning = PlayerPrefs.GetFloat("dialTurning",0f);
        l.cam.turning = PlayerPrefs.GetFloat("camTurning", 0);
        l.camTurnOffset = PlayerPrefs.GetFloat("camTurningOffset", 0);
        l.safeHasBeenCracked = GetBool("crackedYet", false);
        for (int i = 0; i < l.wheels.Length; i++)
        {
            l.wheels[i].LoadWheel(i.ToString());
        }
        // Turn(0f, false) runs in a separate loop, only after every wheel has loaded its saved
        // state.
        for (int i = 0; i < l.wheels.Length; i++)
        {
            l.wheels[i].Turn(0f, false);
        }

        GameControl.instance.LoadSession();
        l.stopwatch.LoadTime();

        SeedDisplayPanel.UpdateSeedDisplays(safeSeedString);

        l.seedNum = seedNum;
        l.activeSeedNum = activeSeedNum;

        if (l.safeHasBeenCracked)
        {
            l.winUI.WinNow(false);
        }

        return true;
    }

    public static void SetBool(string key, bool v)
    {
        if (v)
            PlayerPrefs.SetInt(key, 1);
        else
            PlayerPrefs.SetInt(key, 0);
    }

    /// <summary>
    /// The default is passed to PlayerPrefs as 1 or 0, and any stored int other than 1 reads as
    /// false.
    /// </summary>
    public static bool GetBool(string key, bool defaultV)
    {
        if (defaultV)
            return PlayerPrefs.GetInt(key, 1) == 1;
        else
            return PlayerPrefs.GetInt(key, 0) == 1;
    }
}
