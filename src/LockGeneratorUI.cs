/*
 * Backs the lock-generator screen. Button handlers edit a private working copy of the default
 * LockSettings, and every edit calls UpdateUI, which redraws the labels and rebuilds the seed
 * string in seedField. Entered seed text goes the other way: InputRNGSeed parses it into settings,
 * seeds Unity's Random and builds the lock at once. Both paths end in GenerateLockNow, which hands
 * the working settings to SafeLock, builds it and switches to the main UI. Seed digits come from a
 * separate static generator state, so drawing them leaves the global Random sequence where it was.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LockGeneratorUI : MonoBehaviour
{
    Color fullCol = Color.white;
    Color fadeCol = new Color(1, 1, 1, 0.4f);
    Color invalidSeedCol = new Color(1, 0, 0, 0);
    private static LockGeneratorUI _instance;

    LockSettings lockSettings;
    public LockSettings defaultSettings;
    public SafeLock safeLock;
    public UIStuff ui;
    public TextMeshProUGUI minWheelsText;
    public TextMeshProUGUI maxWheelsText;
    public TextMeshProUGUI wheelScaleRangeText;
    public TextMeshProUGUI scaleAscensionText;
    public TextMeshProUGUI toleranceText;
    public TextMeshProUGUI moveableFliesText;
    public TextMeshProUGUI showCombinationText;
    public TMP_InputField messageInput;
    public GameObject messagePanel;
    public Image allowSpectroIcon;
    public Image allowCamIcon;
    public Image allowGyroIcon;
    public Image allowxrayIcon;
    public Image allowpostitIcon;
    public TextMeshProUGUI allowSpectroText;
    public TextMeshProUGUI allowCamText;
    public TextMeshProUGUI allowGyroText;
    public TextMeshProUGUI allowxrayText;
    public TextMeshProUGUI allowpostitText;
    public TMP_InputField seedField;
    /// <summary>
    /// Separate random stream for seed digits. Awake captures it from Unity's global state, and
    /// only GetRandomRNGSeed advances it; being static, it is shared by every instance.
    /// </summary>
    static Random.State randomState;
    public TextMeshProUGUI invalidSeedText;
    [HideInInspector]
    public bool inSeedMenu;

    /// <summary>
    /// Stays false until the first UpdateUI call, which Start makes, so that first call leaves
    /// seedField untouched.
    /// </summary>
    bool doneFirstTime;

    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; if none is found it stays null
    /// and is looked up again on the next access.
    /// </summary>
    public static LockGeneratorUI instance
    {
        get{
            if(_instance == null){
                _instance = FindObjectOfType<LockGeneratorUI>();
            }
            return _instance;
        }
    }

    void Awake(){
        randomState = Random.state;
    }

    // Start is called before the first frame update
    void Start(){
        // Edits go to this fresh instance, because CopyFrom copies field values and leaves the
        // defaultSettings asset unchanged.
        lockSettings = ScriptableObject.CreateInstance<LockSettings>();
        lockSettings.CopyFrom(defaultSettings);
        UpdateUI();
    }

    public void ToggleMessagePanel(){
        messagePanel.SetActive(!messagePanel.activeSelf);
        if(messagePanel.activeSelf){
            messageInput.Select();
        }
    }

    public void MessageEdit(){
        UpdateUI();
    }

    /// <summary>
    /// Swaps the saved stream into Random.state, draws one number, stores the advanced stream back,
    /// then restores the caller's state. Repeated calls give new numbers without shifting any other
    /// random sequence. The number leaves through seedNum and is returned as uppercase hex, e.g.
    /// 255 becomes "FF".
    /// </summary>
    public static string GetRandomRNGSeed(out int seedNum){
        Random.State currentState = Random.state;
        Random.state = randomState;
        seedNum = Random.Range(0, int.MaxValue);
        string str = seedNum.ToString("X");
        randomState = Random.state;
        Random.state = currentState;
        return str;
    }

    public void InputRNGSeed(){
        string inputSeed = seedField.text;
        LockSettings seedSettings;
        bool validSeed = LockSettings.FromSeed(inputSeed, defaultSettings, out seedSettings, out int seedNum);
        // GetActiveSeed re-parses inputSeed and overwrites the passed seedNum, so the adjusted
        // value depends only on the seed text; it is 0 for malformed text.
        int adjustedSeed = LockSettings.GetActiveSeed(seedNum, inputSeed, defaultSettings);
        if(!validSeed){
            InvalidSeed();
            return;
        }
        // CopyFrom copies neither seed nor sealedMessage, so both are set explicitly afterwards;
        // the message is the raw text after '&'.
        lockSettings.CopyFrom(seedSettings);
        lockSettings.seed = inputSeed;
        lockSettings.sealedMessage = seedSettings.sealedMessage;
        safeLock.seedNum = seedNum;
        safeLock.activeSeedNum = adjustedSeed;
        // Unity's global generator is seeded with the adjusted value before the build, so the same
        // seed text reaches BuildLock with the same random state.
        Random.InitState(adjustedSeed);
        GenerateLockNow();
        UpdateUI();
    }

    void InvalidSeed(){
        // Alpha counts down from 3 in Update at one unit per second. Since values above 1 show as
        // fully opaque, the warning stays solid for about two seconds and then fades out.
        invalidSeedCol.a = 3;
    }

    void Update(){
        if(!inSeedMenu){
            return;
        }
        // Skipped outside the seed menu, so a running fade pauses there and carries on when the
        // menu is open again.
        invalidSeedCol.a -= Time.deltaTime;
        invalidSeedText.color = invalidSeedCol;
    }

    void UpdateUI(){
        // Later calls rebuild the seed as the ToSeed prefix, which already ends in '_', followed
        // by a fresh hex number. This gives the three '_'-separated parts that FromSeed expects.
        if(doneFirstTime){
            int noisySeedNum;
            seedField.text = lockSettings.ToSeed() + GetRandomRNGSeed(out noisySeedNum);
            int activeSeedNum = LockSettings.GetActiveSeed(noisySeedNum, seedField.text, safeLock.defaultLockSettings);
            if(messageInput.gameObject.activeInHierarchy && messageInput.text.Trim() != ""){
            	// A non-blank message from a visible input is encrypted with the active seed
            	// derived from this text and appended after '&'. Appending it leaves that seed
            	// unchanged, because only the text before '&' is parsed.
            	seedField.text += "&" + Sobscure.SeededEncrypt(activeSeedNum, messageInput.text.Trim());
        	}
        }
        doneFirstTime = true;
        minWheelsText.text = "<size=50%>Min Wheels:</size>\n" + lockSettings.minWheelCount;
        maxWheelsText.text = "<size=50%>Max Wheels:</size>\n" + lockSettings.maxWheelCount;
        wheelScaleRangeText.text = "<size=50%>Scale Range:</size>\n" + lockSettings.wheelScaleRange.ToString("F1");
        scaleAscensionText.text = "<size=50%>Scale Ascension:</size>\n" + lockSettings.ascension;
        toleranceText.text = "<size=50%>Tolerance:</size>\n" + lockSettings.tolerance;
        moveableFliesText.text = "<size=50%>Wheel Flies:</size>\n";
        if(lockSettings.fixedWheelFlies){moveableFliesText.text += "Fixed";}
        if(!lockSettings.fixedWheelFlies){moveableFliesText.text += "Moveable";}
        if(lockSettings.allowSpectrogram){
            allowSpectroText.text = "<size=50%>Spectrograph:</size>\nAllowed";
            allowSpectroText.color = fullCol;
            allowSpectroIcon.color = fullCol;
        }
        else{
            allowSpectroText.text = "<size=50%>Spectrograph:</size>\nDisallowed";
            allowSpectroText.color = fadeCol;
            allowSpectroIcon.color = fadeCol;
        }
        if(lockSettings.allowZoomCam){
            allowCamText.text = "<size=50%>Digital Camera:</size>\nAllowed";
            allowCamText.color = fullCol;
            allowCamIcon.color = fullCol;
        }
        else{
            allowCamText.text = "<size=50%>Digital Camera:</size>\nDisallowed";
            allowCamText.color = fadeCol;
            allowCamIcon.color = fadeCol;
        }
        if(lockSettings.allowGyroReadout){
            allowGyroText.text = "<size=50%>Gyroscope:</size>\nAllowed";
            allowGyroText.color = fullCol;
            allowGyroIcon.color = fullCol;
        }
        else{
            allowGyroText.text = "<size=50%>Gyroscope:</size>\nDisallowed";
            allowGyroText.color = fadeCol;
            allowGyroIcon.color = fadeCol;
        }
        if(lockSettings.allowXray){
            allowxrayText.text = "<size=50%>X-Ray:</size>\nAllowed";
            allowxrayText.color = fullCol;
            allowxrayIcon.color = fullCol;
        }
        else{
            allowxrayText.text = "<size=50%>X-Ray:</size>\nDisallowed";
            allowxrayText.color = fadeCol;
            allowxrayIcon.color = fadeCol;
        }
        if(lockSettings.allowCombination){
            allowpostitText.text = "<size=50%>Combination Note:</size>\nAllowed";
            allowpostitText.color = fullCol;
            allowpostitIcon.color = fullCol;
        }
        else{
            allowpostitText.text = "<size=50%>Combination Note:</size>\nDisallowed";
            allowpostitText.color = fadeCol;
            allowpostitIcon.color = fadeCol;
        }
    }

    public void ChangeMinWheels(int change){
        lockSettings.minWheelCount += change;
        // Keeps wheel counts within 0..20, and a min raised past max drags max along, e.g. min 5,
        // max 5, change +1 gives 6 and 6. ChangeMaxWheels mirrors this by pulling min down.
        lockSettings.minWheelCount = Mathf.Clamp(lockSettings.minWheelCount, 0, 20);
        if(lockSettings.maxWheelCount < lockSettings.minWheelCount){
            lockSettings.maxWheelCount = lockSettings.minWheelCount;
        }
        UpdateUI();
    }
    public void ChangeMaxWheels(int change){
        lockSettings.maxWheelCount += change;
        lockSettings.maxWheelCount = Mathf.Clamp(lockSettings.maxWheelCount, 0, 20);
        if(lockSettings.minWheelCount > lockSettings.maxWheelCount){
            lockSettings.minWheelCount = lockSettings.maxWheelCount;
        }
        UpdateUI();
    }
    public void ChangeScaleRange(int change){
        // Moves in steps of 0.1 and is clamped to 0.1..1, e.g. 1.0 with change +1 stays 1.0, and
        // 0.1 with change -1 stays 0.1.
        lockSettings.wheelScaleRange += change * .1f;
        lockSettings.wheelScaleRange = Mathf.Clamp(lockSettings.wheelScaleRange, .1f, 1);
        UpdateUI();
    }
    public void ToggleAscension(){
        // Cycles Ascending, Descending, Random and back; any other value restarts at Ascending.
        if(lockSettings.ascension == WheelScaleAscension.Ascending){
            lockSettings.ascension = WheelScaleAscension.Descending;
        }
        else if(lockSettings.ascension == WheelScaleAscension.Descending){
            lockSettings.ascension = WheelScaleAscension.Random;
        }
        else{
            lockSettings.ascension = WheelScaleAscension.Ascending;
        }
        UpdateUI();
    }
    public void ToggleTolerance(){
        // Cycles Wide, Medium, Narrow and back; any other value also becomes Wide.
        if(lockSettings.tolerance == Tolerance.Wide){
            lockSettings.tolerance = Tolerance.Medium;
        }
        else if(lockSettings.tolerance == Tolerance.Medium){
            lockSettings.tolerance = Tolerance.Narrow;
        }
        else{
            lockSettings.tolerance = Tolerance.Wide;
        }
        UpdateUI();
    }
    public void ToggleMoveableFlies(){
        lockSettings.fixedWheelFlies = !lockSettings.fixedWheelFlies;
        UpdateUI();
    }
    public void ToggleAllowSpectrograph(){
        lockSettings.allowSpectrogram = !lockSettings.allowSpectrogram;
        UpdateUI();
    }
    public void ToggleAllowDigitalCam(){
        lockSettings.allowZoomCam = !lockSettings.allowZoomCam;
        UpdateUI();
    }
    public void ToggleAllowGyro(){
        lockSettings.allowGyroReadout = !lockSettings.allowGyroReadout;
        UpdateUI();
    }
    public void ToggleAllowXray(){
        lockSettings.allowXray = !lockSettings.allowXray;
        UpdateUI();
    }
    public void ToggleAllowCombination(){
        lockSettings.allowCombination = !lockSettings.allowCombination;
        UpdateUI();
    }

    public void SubmitNewLockToGenerate(){
        // Clears any seed text left by InputRNGSeed. The message is taken only from a visible,
        // non-blank input and is otherwise emptied.
        lockSettings.seed = "";
        if(messageInput.gameObject.activeInHierarchy && messageInput.text.Trim() != ""){
            lockSettings.sealedMessage = messageInput.text.Trim();
        }
        else{
            lockSettings.sealedMessage = "";
        }
        GenerateLockNow();
    }

    void GenerateLockNow(){
        // SafeLock gets this same working instance, not a copy, so later edits on this screen
        // change the object it holds.
        safeLock.lockSettings = lockSettings;
        safeLock.BuildLock();
        ui.ChangeUI("main");
    }

    public void CancelLockGeneration(){
        ui.ChangeUI("top");
    }
}
