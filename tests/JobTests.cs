/*
 * Drives the game end to end: each test builds a command script, Player.Play runs the built
 * program as a separate process with that script on standard input, and the assertions read the
 * printed screens, sounds, logs and values, mostly through Player.Value, which takes the first
 * matching line. Each Play without a prefs path gets a fresh temporary prefs file, and unless args
 * are given the same --random-seed 7, so two runs of one setup generate the same lock. Tests that
 * pass one NewPrefs path to several Play calls check what one run saves and the next start loads.
 */
using System.IO;
using Xunit;
using static Player;

/// <summary>Each job of the game, played through the start program as a player types it.</summary>
public class JobTests
{
    /// <summary>
    /// Lowers the min and max wheel counts once each; seeds made after it begin 22, as the
    /// sealed-message test expects, against 23 after MinWheelsDown alone.
    /// </summary>
    const string twoWheels = "click NewLock; click MinWheelsDown; click MaxWheelsDown";

    /// <summary>Generates a lock, reads its note, then dials it in a fresh run of the same start.</summary>
    static string Crack(string setup, int wrongLast = 0, string prefs = null)
    {
        // The first run only reads the combination note; the second repeats the setup under the
        // same default random seed, so the same lock is built, and its output is what the caller
        // checks.
        string note = Value(Play(setup + "; get CombinationText"), "CombinationText");
        // Dial's turns are newline-separated, so they follow the Alpha5 tap after a newline;
        // wrongLast shifts only the last number, and the win screen is expected to list
        // Combination Note as the aid used.
        return Play(setup + "; tap Alpha5\n" + Dial(note, 0, wrongLast) + "show", prefs);
    }

    [Fact]
    public void StartOpensTheTopMenu()
    {
        string o = Play("show");
        Assert.Contains("screen: top", o);
        Assert.Contains("text PlayLabel: Play", o);
    }

    [Fact]
    public void KeysNavigateMenusAndEscapeBacksOutToTheParent()
    {
        // Settings, then DownArrow and Return, opens the rumble page; each Escape backs out one
        // level, and frames 3 lets frames run before the next show.
        string o = Play("click Settings; tap DownArrow; tap Return; show; tap Escape; frames 3; show; tap Escape; frames 3; show");
        // The text before the first show lands in screens[0], so screens[1] to [3] are the three
        // shows in order; settings is matched with its newline so that settingsRumble cannot pass
        // for it.
        string[] screens = System.Text.RegularExpressions.Regex.Split(o, "screen: ");
        Assert.StartsWith("settingsRumble", screens[1]);
        Assert.StartsWith("settings\n", screens[2]);
        Assert.StartsWith("top", screens[3]);
    }

    [Fact]
    public void GeneratorButtonsChangeTheirSettingAndTheSeedFollows()
    {
        // One Tolerance click is expected to read Medium and MinWheelsDown to leave the min label
        // at 2; the seed's leading 23A21Y and its 11101 block are checked literally.
        string o = Play("click NewLock; click MinWheelsDown; click Tolerance; click WheelFlies; click AllowXRay; get MinWheelsUpLabel; get ToleranceLabel; click Seed; show");
        Assert.Matches("^23A21Y_11101_[0-9A-F]+$", Value(o, "SeedField"));
        Assert.Equal("<size=50%>Min Wheels:</size> | 2", Value(o, "MinWheelsUpLabel"));
        Assert.EndsWith("Medium", Value(o, "ToleranceLabel"));
    }

    [Fact]
    public void ATypedSeedBuildsThatLockAndTheSameSeedTheSameLock()
    {
        // The typed seed, not the run's random seed, decides the lock: runs with --random-seed 1
        // and 2 must print the same combination.
        string typed = "click Seed; type SeedField 23A21Y_Z_BEEF; click SeedGo; show; get CombinationText";
        string first = Play(typed, null, "--random-seed 1"), second = Play(typed, null, "--random-seed 2");
        Assert.Contains("screen: main", first);
        Assert.Equal("23A21Y_Z_BEEF", Value(first, "GameSeedText"));
        Assert.Equal(Value(first, "CombinationText"), Value(second, "CombinationText"));
    }

    [Fact]
    public void ARefusedSeedShowsTheWarningWhichFades()
    {
        // The first get prints the text with nothing after it on the line, and after four seconds
        // the same text carries alpha 0.00, so the warning has fully faded while the seed screen
        // stays open.
        string o = Play("click Seed; type SeedField 23A21Y_Z; click SeedGo; get InvalidSeedText; show; wait 4; get InvalidSeedText");
        Assert.Contains("screen: seed", o);
        Assert.Contains("text InvalidSeedText: Invalid seed\n", o);
        Assert.Contains("text InvalidSeedText: Invalid seed (alpha 0.00)", o);
    }

    /// <summary>
    /// Four generator setups mixing wheel counts, WheelFlies and Tolerance clicks; each must open
    /// with the note dialled as usual.
    /// </summary>
    [Theory]
    [InlineData(twoWheels)]
    [InlineData(twoWheels + "; click WheelFlies; click Tolerance; click Tolerance")]
    [InlineData("click NewLock; click MaxWheelsUp; click MinWheelsUp; click WheelFlies; click Tolerance")]
    [InlineData("click NewLock; click MaxWheelsUp; click MinWheelsUp; click Tolerance; click Tolerance")]
    public void TheCombinationNoteDialledAsUsualOpensTheSafe(string setup)
    {
        string o = Crack(setup + "; click Generate");
        Assert.Contains("[sound] win", o);
        Assert.Contains("screen: win", o);
        Assert.Equal("Combination Note", Value(o, "WinAids"));
        // The win time prints as mm:ss.fff, with minutes 00.
        Assert.Matches(@"^00:\d\d\.\d{3}$", Value(o, "WinTime"));
    }

    [Fact]
    public void AWrongLastNumberLeavesTheSafeShut()
    {
        // With Tolerance clicked once, a last number three past the true one leaves the safe shut,
        // while the contact sound is still expected from the final back turn.
        string o = Crack(twoWheels + "; click Tolerance; click Generate", 3);
        Assert.Contains("screen: main", o);
        Assert.DoesNotContain("[sound] win", o);
        Assert.Contains("[sound] contact", o);
    }

    [Fact]
    public void TurningBackThroughTheContactAreaPullsTheLeverInStepByStep()
    {
        string setup = twoWheels + "; click Generate";
        string note = Value(Play(setup + "; get CombinationText"), "CombinationText");
        // Dial ends with exactly one "turn -98" line and all its other turns exceed 100 in size,
        // so Replace swaps only that line for 98 turns of -1, each followed by get Lever, printing
        // the lever's pose at every step.
        string back = string.Concat(System.Linq.Enumerable.Repeat("turn -1\nget Lever\n", 98));
        string o = Play(setup + "\n" + Dial(note).Replace("turn -98\n", back));
        Assert.Contains("[sound] win", o);
        // The lever's x runs from rest (0) to fully pulled in (-0.06) through the poses between.
        Assert.Contains("object Lever: shown at (-0.03,", o);
    }

    [Fact]
    public void ASealedMessageRidesInTheSeedAndShowsOnceCracked()
    {
        string setup = twoWheels + "; click SealMessage; type MessageField meet at noon; click Generate";
        string before = Play(setup + "; show");
        string seed = Value(before, "GameSeedText");
        // The message follows an & in the seed, so the seed alone carries it: the last assertion
        // cracks a lock rebuilt from the typed seed and still reads the message.
        Assert.Matches("^22A20X_Z_[0-9A-F]+&[A-Za-z0-9.-]+$", seed);
        Assert.DoesNotContain("meet at noon", before.Replace("type MessageField", ""));
        Assert.Equal("meet at noon", Value(Crack(setup), "WinMessage"));
        Assert.Equal("meet at noon", Value(Crack("click Seed; type SeedField " + seed + "; click SeedGo"), "WinMessage"));
    }

    [Fact]
    public void LookAndZoomInputsMoveTheCamera()
    {
        string o = Play("click Play; frames 30; get CamOrigin; get GameCam; press L; press I; press Equals; frames 10; release L; release I; release Equals; get CamOrigin; get GameCam");
        string[] origin = System.Text.RegularExpressions.Regex.Split(o, "object CamOrigin: ");
        Assert.Contains("turned (21.00, 0.00, 0.00)", origin[1]);
        Assert.Contains("turned (348.50, 32.50, ", origin[2]);
        // Compares the first GameCam reading with the one printed by the last get.
        Assert.NotEqual(Value(o, "GameCam"), Value(o.Substring(o.LastIndexOf("object GameCam")), "GameCam"));
    }

    [Fact]
    public void EachAidTogglesWithItsKey()
    {
        // Alpha4 is x-ray, with its own on and off sounds and the Door's material, so the other
        // five keys give the five pop on sounds; the second Alpha4 tap switches the Door back to
        // Solid.
        string o = Play("click Play; frames 10; tap Alpha1; tap Alpha2; tap Alpha3; tap Alpha4; tap Alpha5; tap Alpha6; turn 12.5; show; get Spectrogram; get MountedCamera; get Door; tap Alpha4; get Door");
        Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(o, @"\[sound\] pop on").Count);
        Assert.Contains("[sound] x-ray on", o);
        Assert.Contains("[sound] x-ray off", o);
        Assert.StartsWith("shown", Value(o, "Spectrogram"));
        Assert.StartsWith("shown", Value(o, "MountedCamera"));
        // turn 12.5 reads back on the gyro as 12.50.
        Assert.Equal("12.50", Value(o, "GyroReading"));
        Assert.Matches("^[LR][0-9]+ - ", Value(o, "CombinationText"));
        Assert.Equal("00", Value(o, "StopwatchMinutes"));
        Assert.Contains("material Door X-Ray", o);
        Assert.EndsWith("material Door Solid", o.TrimEnd());
    }

    [Fact]
    public void TheToolWheelOpensAndItsArrowsPickATool()
    {
        // Holding LeftArrow while Return is tapped picks the Spectrograph; the last show no longer
        // lists its label, so the wheel has closed.
        string o = Play("click Play; frames 10; tap Q; show; press LeftArrow; tap Return; release LeftArrow; get Spectrogram; show");
        Assert.Contains("text ToolSpectrogramLabel: Spectrograph", o);
        Assert.Contains("[sound] pop on", o);
        Assert.StartsWith("shown", Value(o, "Spectrogram"));
        Assert.DoesNotContain("ToolSpectrogramLabel", o.Substring(o.LastIndexOf("screen:")));
    }

    [Fact]
    public void TutorialsTeachWithGlossaryLinksAndLeadOn()
    {
        // The Dial tutorial builds a one-number lock; a glossary link opens a labelled annotation,
        // Period moves on to Wheels and Gates, and MenuButton returns to the tutorials screen.
        string o = Play("click Tutorials; click The Dial; get TutorialTitle; get CombinationText; link TutorialText dial; get an_DialLabel; frames 10; tap Period; get TutorialTitle; link TutorialText wheel; get an_WheelLabel; click MenuButton; show");
        Assert.Equal("The Dial", Value(o, "TutorialTitle"));
        Assert.Matches("^L[0-9]+$", Value(o, "CombinationText"));
        Assert.Equal("Dial", Value(o, "an_DialLabel"));
        Assert.Contains("text TutorialTitle: Wheels and Gates", o);
        Assert.Equal("Wheel", Value(o, "an_WheelLabel"));
        Assert.Contains("screen: tutorials", o);
    }

    [Fact]
    public void GraphicsSettingsApplyAndAreKeptForTheNextStart()
    {
        string prefs = NewPrefs();
        string o = Play("click Settings; click GraphicsSettings; wait 1; get FPSText; click QualityUp; click AmbientOcclusion; get FPSText; slider RenderScale 0.5; show", prefs);
        // wait 1 lets the counter read 60; after a setting changes it shows -- again.
        Assert.Equal("FPS: 60", Value(o, "FPSText"));
        Assert.Contains("text FPSText: FPS: --", o);
        Assert.Contains("render scale: 0.50", o);
        string next = Play("show", prefs);
        Assert.Contains("render scale: 0.50", next);
        // Substring(6) drops the six characters of "<size=" before comparing; one QualityUp is
        // expected to give High and one AmbientOcclusion click Off.
        Assert.Equal("50%>Quality:</size> | High", Value(Play("get QualityText", prefs), "QualityText").Substring(6));
        Assert.EndsWith("Off", Value(Play("get AmbientOcclusionLabel", prefs), "AmbientOcclusionLabel"));
    }

    [Fact]
    public void AudioAndRumbleSettingsShapeTheContactFeedback()
    {
        string menu = "click MenuButton; click Settings; ";
        string o = Play("click Settings; click RumbleSettings; get GamepadDropdown; click RumbleBack; click AudioSettings; slider VolumeContacts 0.5; "
            + "click AudioBack; click SettingsBack; click Play; turn 100; " + menu + "click RumbleSettings; slider RumbleStrength 0; get RumbleStrength; click RumbleBack; click SettingsBack; click Play; turn -100");
        Assert.StartsWith("0 Stand-in Gamepad", Value(o, "GamepadDropdown"));
        // get RumbleStrength prints a line starting "slider RumbleStrength", so muted is all
        // output after the strength was zeroed: the contact sound remains but no rumble line.
        string muted = o.Substring(o.IndexOf("slider RumbleStrength"));
        Assert.Contains("[sound] contact vol 0.50", o);
        Assert.Contains("[rumble] Stand-in Gamepad low 0.60 high 0.30", o);
        Assert.Contains("[sound] contact", muted);
        Assert.DoesNotContain("[rumble] Stand-in Gamepad low", muted);
    }

    [Fact]
    public void QuittingMidDialResumesTheSameDialCamAndWheels()
    {
        string prefs = NewPrefs();
        string note = Value(Play("get CombinationText; click Play; turn 100; quit", prefs), "CombinationText");
        string[] turns = Dial(note).Split('\n');
        // The first run turned 100, one full turn, so the resumed dial reads 0.00 and the first
        // dial turn is shortened by those 100.
        string first = "turn " + (float.Parse(turns[0].Substring(5)) - 100);
        string o = Play("dial; click Play; " + first + "; quit", prefs);
        Assert.StartsWith("dial: 0.00", o);
        // turns ends with an empty entry from Dial's last newline, so the joined rest ends in a
        // newline before show; the final run must also start on the win screen.
        o = Play("dial; click Play\n" + string.Join("\n", turns, 1, turns.Length - 1) + "show", prefs);
        Assert.Contains("screen: win", o);
        Assert.Contains("screen: win", Play("show", prefs));
    }

    [Fact]
    public void TheStopwatchRunsInPlayAndHoldsInMenus()
    {
        string o = Play("click Play; tap Alpha6; wait 2; click MenuButton; wait 2; click Play; get StopwatchSeconds");
        // Of the four seconds waited only the two in play count, so the stopwatch reads 02.
        Assert.Equal("02", Value(o, "StopwatchSeconds"));
    }

    [Fact]
    public void SeedPanelsShowTheCurrentLocksSeed()
    {
        string prefs = NewPrefs();
        // The win panel and the game share the seed, it survives to the next start with the same
        // prefs, a typed seed shows as typed, and the tutorial lock has its own seed.
        string o = Play("click NewLock; click Generate; get GameSeedText; get WinSeedPanelText; quit", prefs);
        Assert.Equal(Value(o, "GameSeedText"), Value(o, "WinSeedPanelText"));
        Assert.Equal(Value(o, "GameSeedText"), Value(Play("get GameSeedText", prefs), "GameSeedText"));
        Assert.Equal("33A20X_Z_ABC", Value(Play("click Seed; type SeedField 33A20X_Z_ABC; click SeedGo; get WinSeedPanelText"), "WinSeedPanelText"));
        Assert.Matches("^11A20Y_Z_", Value(Play("click Tutorials; click The Dial; get GameSeedText"), "GameSeedText"));
    }

    [Fact]
    public void QuitSavesTheSessionAndEndsTheRun()
    {
        string prefs = NewPrefs();
        string o = Play("get GameSeedText; click Quit; show", prefs);
        // After Quit the script's show prints no screen, and the saved prefs hold a tab-separated
        // s, lockSeed and seed line.
        Assert.DoesNotContain("screen:", o);
        Assert.Contains("s\tlockSeed\t" + Value(o, "GameSeedText"), File.ReadAllText(prefs));
    }

    [Fact]
    public void CancelInATextFieldLeavesItForItsButtonNotTheMenu()
    {
        string o = Play("click Seed; tap Escape; show");
        Assert.Contains("screen: seed", o);
        // Escape in the seed field moves the selection to SeedGo instead of leaving the screen.
        Assert.Contains("selected: SeedGo", o);
    }

    [Fact]
    public void ADropdownListScrollsToTheSelectionAndPicksWithKeys()
    {
        string o = Play("click Settings; click DisplaySettings; dropdown VSyncDropdown 2; click FrameRateDropdown; get Dropdown List; tap DownArrow; tap DownArrow; get Dropdown List; tap Return; get FrameRateDropdown; click ApplyDisplay");
        Assert.Equal("0.63", Value(o, "Dropdown List"));
        // The list opens scrolled to 0.63; the last scroll line is the reading after two DownArrow
        // presses, 0.00, and Return then picks the entry shown as 3 15.
        Assert.Equal("0.00", Value(o.Substring(o.LastIndexOf("scroll")), "Dropdown List"));
        Assert.StartsWith("3 15", Value(o, "FrameRateDropdown"));
        Assert.Contains("[log] Set resolution: 1920 x 1080 - FullScreenWindow", o);
    }

    [Fact]
    public void AnnotationLinesRunFromTheirLabelToTheirPart()
    {
        string o = Play("click Tutorials; click The Dial; link TutorialText cam; get an_Cam");
        // The annotation line runs from the label's point to the part's point.
        Assert.Equal("(0.20, 0.20, 0.00) to (0.00, 0.00, 0.30)", Value(o, "an_Cam"));
    }

    [Fact]
    public void TheCustomMenuMovesItsHighlightAndSubmitRunsTheItem()
    {
        // --scene custom starts the custom menu, where "> " marks the highlighted item; DownArrow
        // moves it from Play to Credits, and Return on Credits logs its text.
        string o = Play("show; tap DownArrow; show; tap Return; frames 10; tap UpArrow; tap Return; frames 2; show", null, "--scene custom");
        Assert.Contains("text PlayLabel: > Play", o);
        Assert.Contains("text CreditsLabel: > Credits", o);
        Assert.Contains("[log] A safe-cracking game.", o);
        Assert.Contains("screen: top", o);
    }

    [Fact]
    public void TheControlSchemeIsListedAndItsKeysReachTheGame()
    {
        string o = Play("click Controls; get ControlsList; tap Escape; frames 3; click Play; frames 40; tap Alpha2; mouse 1040 540; press Mouse0; move -80 80 10; release Mouse0; dial");
        Assert.Contains("Toggle X-Ray: Alpha4", Value(o, "ControlsList"));
        Assert.Contains("Horizontal Mouse Turn: Mouse1", o);
        Assert.Contains("[sound] pop on", o);
        // Dragging from (1040, 540) by (-80, 80) in 10 steps with Mouse0 held must leave the last
        // dial reading between 10 and 25.
        Assert.InRange(float.Parse(o.Substring(o.LastIndexOf("dial: ") + 6), System.Globalization.CultureInfo.InvariantCulture), 10, 25);
    }
}
