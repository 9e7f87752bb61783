/*
 * Holds one lock's parameters as a ScriptableObject asset, along with tutorial text and links.
 * Seeds are text of the form settings_tools_hex, optionally followed by '&' and a message. ToSeed
 * writes the first two parts, FromSeed reads all of them onto a copy of a default, and
 * GetActiveSeed turns the same text into the integer that seeds generation. Settings characters
 * missing at the end keep their default values. The tools part is 'Z' for all five tools allowed,
 * 'X' for none, or otherwise one '0'/'1' digit per tool.
 */
using System.Globalization;
using UnityEngine;

[CreateAssetMenu(fileName = "New Lock Settings", menuName = "Locks", order = 1)]
public class LockSettings : ScriptableObject
{
    public string lockID = "";
    public string seed = "";
    public string sealedMessage = "";
    public int minWheelCount = 3;
    public int maxWheelCount = 3;
    public bool winnable = true;
    public float wheelScaleRange = 1;
    public WheelScaleAscension ascension = WheelScaleAscension.Random;
    public Tolerance tolerance;
    public bool fixedWheelFlies = false;
    public bool allowSpectrogram = true;
    public bool allowZoomCam = true;
    public bool allowGyroReadout = true;
    public bool allowXray = true;
    public bool allowCombination = true;
    public bool resetCameraOnBuild = true;
    public bool removeDoor = false;
    public bool showCombination = false;
    public string tutorialName;
    [TextArea(3, 15)] public string tutorialText;
    public LockSettings prevTutorial;
    public LockSettings nextTutorial;

    /// <summary>
    /// Copies the gameplay and camera fields but not seed, sealedMessage, winnable or the tutorial
    /// fields; callers set those separately or leave them as they are.
    /// </summary>
    public void CopyFrom(LockSettings copyInstance){
        lockID = copyInstance.lockID;
        minWheelCount =  copyInstance.minWheelCount;
        maxWheelCount =  copyInstance.maxWheelCount;
        wheelScaleRange =  copyInstance.wheelScaleRange;
        ascension =  copyInstance.ascension;
        tolerance =  copyInstance.tolerance;
        fixedWheelFlies = copyInstance.fixedWheelFlies;
        allowSpectrogram = copyInstance.allowSpectrogram;
        allowZoomCam = copyInstance.allowZoomCam;
        allowGyroReadout = copyInstance.allowGyroReadout;
        allowXray = copyInstance.allowXray;
        allowCombination = copyInstance.allowCombination;
        removeDoor = copyInstance.removeDoor;
        showCombination = copyInstance.showCombination;
        resetCameraOnBuild = copyInstance.resetCameraOnBuild;
    }

    /// <summary>
    /// Returns false if the text before '&amp;' doesn't split into exactly three '_' parts, or if
    /// the third part isn't hex. seedSettings is a new instance either way, and seedNum stays 0
    /// unless the hex parses.
    /// </summary>
    public static bool FromSeed(string seed, LockSettings defaultSettings, out LockSettings seedSettings, out int seedNum){
        seedSettings = ScriptableObject.CreateInstance<LockSettings>();
        seedSettings.CopyFrom(defaultSettings);
        seedNum = 0;
        // Only the first '&' splits; everything after it, including any later '&', becomes
        // sealedMessage unchanged.
        if(seed.Contains("&")){
            if(seed.Length > seed.IndexOf('&') + 1){
                seedSettings.sealedMessage = seed.Substring(seed.IndexOf('&') + 1);
            }
            seed = seed.Substring(0, seed.IndexOf('&'));
        }
        string[] seedParts = seed.Split('_');
        if(seedParts.Length != 3){
            return false;
        }
        if(!int.TryParse(seedParts[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out seedNum)){
            return false;
        }
        if(seedParts[1] == "Z"){
            seedSettings.allowSpectrogram = true;
            seedSettings.allowZoomCam = true;
            seedSettings.allowGyroReadout = true;
            seedSettings.allowXray = true;
            seedSettings.allowCombination = true;
        }
        else if(seedParts[1] == "X"){
            seedSettings.allowSpectrogram = false;
            seedSettings.allowZoomCam = false;
            seedSettings.allowGyroReadout = false;
            seedSettings.allowXray = false;
            seedSettings.allowCombination = false;
        }
        else{
            if(seedParts[1].Length > 0){
                seedSettings.allowSpectrogram = seedParts[1][0] == '1';
            }
            if(seedParts[1].Length > 1){
                seedSettings.allowZoomCam = seedParts[1][1] == '1';
            }
            if(seedParts[1].Length > 2){
                seedSettings.allowGyroReadout = seedParts[1][2] == '1';
            }
            if(seedParts[1].Length > 3){
                seedSettings.allowXray = seedParts[1][3] == '1';
            }
            if(seedParts[1].Length > 4){
                seedSettings.allowCombination = seedParts[1][4] == '1';
            }
        }
        // Settings characters in order: min wheels, max wheels, scale range in tenths, ascension,
        // tolerance, flies. The decoded numbers are cast straight to the enums.
        if(seedParts[0].Length > 0){
            seedSettings.minWheelCount = Seeding.char2num(seedParts[0][0]);
        }
        if(seedParts[0].Length > 1){
            seedSettings.maxWheelCount = Seeding.char2num(seedParts[0][1]);
        }
        if(seedParts[0].Length > 2){
            seedSettings.wheelScaleRange = Seeding.char2num(seedParts[0][2]) * .1f;
        }
        if(seedParts[0].Length > 3){
            seedSettings.ascension = (WheelScaleAscension)Seeding.char2num(seedParts[0][3]);
        }
        if(seedParts[0].Length > 4){
            seedSettings.tolerance = (Tolerance)Seeding.char2num(seedParts[0][4]);
        }
        if(seedParts[0].Length > 5){
            // Only 'Y' means fixed flies; the 'X' that ToSeed writes, or any other character,
            // means moveable.
            seedSettings.fixedWheelFlies = seedParts[0][5] == 'Y';
        }
        return true;
    }

    /// <summary>
    /// Returns the hex number plus an offset built from the tools and settings parts. The seedNum
    /// argument is replaced by the parsed value, and malformed text returns 0. Example: tools 'Z',
    /// min wheels 3, scale range 1, ascension value 2, tolerance value 0, moveable flies and hex 1F
    /// give -2 + 6 - 9 + 200 - 14 = 181, so the result is 31 + 181 = 212.
    /// </summary>
    public static int GetActiveSeed(int seedNum, string seed, LockSettings defaultSettings){
        LockSettings seedSettings = ScriptableObject.CreateInstance<LockSettings>();
        seedSettings.CopyFrom(defaultSettings);
        seedNum = 0;
        int added = 0;
        if(seed.Contains("&")){
            if(seed.Length > seed.IndexOf('&') + 1){
                seedSettings.sealedMessage = seed.Substring(seed.IndexOf('&') + 1);
            }
            seed = seed.Substring(0, seed.IndexOf('&'));
        }
        string[] seedParts = seed.Split('_');
        // The temporary instance is destroyed on every exit path.
        if(seedParts.Length != 3){
            Destroy(seedSettings);
            return 0;
        }
        if(!int.TryParse(seedParts[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out seedNum)){
            Destroy(seedSettings);
            return 0;
        }
        // Each allowed tool adds or subtracts its own weight, so changing only the tools part
        // changes the result; the 'Z' and 'X' shortcuts use weights of -2 and +3.
        if(seedParts[1] == "Z"){
            added -= 2;
        }
        else if(seedParts[1] == "X"){
            added += 3;
        }
        else{
            if(seedParts[1].Length > 0 && seedParts[1][0] == '1'){
                added -= 4;
            }
            if(seedParts[1].Length > 1 && seedParts[1][1] == '1'){
                added += 5;
            }
            if(seedParts[1].Length > 2 && seedParts[1][2] == '1'){
                added -= 6;
            }
            if(seedParts[1].Length > 3 && seedParts[1][3] == '1'){
                added += 7;
            }
            if(seedParts[1].Length > 4 && seedParts[1][4] == '1'){
                added -= 8;
            }
        }
        if(seedParts[0].Length > 0){
            seedSettings.minWheelCount = Seeding.char2num(seedParts[0][0]);
        }
        if(seedParts[0].Length > 1){
            seedSettings.maxWheelCount = Seeding.char2num(seedParts[0][1]);
        }
        if(seedParts[0].Length > 2){
            seedSettings.wheelScaleRange = Seeding.char2num(seedParts[0][2]) * .1f;
        }
        if(seedParts[0].Length > 3){
            seedSettings.ascension = (WheelScaleAscension)Seeding.char2num(seedParts[0][3]);
        }
        if(seedParts[0].Length > 4){
            seedSettings.tolerance = (Tolerance)Seeding.char2num(seedParts[0][4]);
        }
        if(seedParts[0].Length > 5){
            seedSettings.fixedWheelFlies = seedParts[0][5] == 'Y';
        }
        added += seedSettings.minWheelCount * 2;
        added -= seedSettings.minWheelCount * 3;
        // Scale range is counted in floored hundredths, e.g. 0.5 counts as 50 and then adds 100.
        added += Mathf.FloorToInt(seedSettings.wheelScaleRange * 100) * 2;
        added -= ((int)seedSettings.ascension) * 7;
        added += ((int)seedSettings.tolerance) * 9;
        if(seedSettings.fixedWheelFlies){
            added += 1;
        }
        Destroy(seedSettings);
        // In C#'s default unchecked context, a hex part near int.MaxValue plus a positive offset
        // wraps to a negative result.
        return seedNum + added;
    }

    /// <summary>
    /// Builds the settings and tools parts, each ending in '_', so the caller only needs to append
    /// the hex number. Scale range is stored in rounded tenths, e.g. 0.7 becomes 7.
    /// </summary>
    public string ToSeed(){
        string seed = "";
        seed += Seeding.num2char(minWheelCount);
        seed += Seeding.num2char(maxWheelCount);
        seed += Seeding.num2char(Mathf.RoundToInt(wheelScaleRange * 10));
        seed += Seeding.num2char((int)ascension);
        seed += Seeding.num2char((int)tolerance);
        if(!fixedWheelFlies){
            seed += "X";
        }
        if(fixedWheelFlies){
            seed += "Y";
        }
        seed += "_";
        // All tools on collapses to 'Z' and all off to 'X', which are the shortcuts FromSeed
        // checks before reading digits.
        if(allowSpectrogram && allowZoomCam && allowGyroReadout && allowXray && allowCombination){
            seed += "Z";
        }
        else if(!allowSpectrogram && !allowZoomCam && !allowGyroReadout && !allowXray && !allowCombination){
            seed += "X";
        }
        else{
            if(!allowSpectrogram){
                seed += "0";
            }
            if(allowSpectrogram){
                seed += "1";
            }
            if(!allowZoomCam){
                seed += "0";
            }
            if(allowZoomCam){
                seed += "1";
            }
            if(!allowGyroReadout){
                seed += "0";
            }
            if(allowGyroReadout){
                seed += "1";
            }
            if(!allowXray){
                seed += "0";
            }
            if(allowXray){
                seed += "1";
            }
            if(!allowCombination){
                seed += "0";
            }
            if(allowCombination){
                seed += "1";
            }
        }
        seed += "_";
        // Uppercasing covers any letters that num2char returns.
        return seed.ToUpper();
    }
}
