/*
 * Tests for the seed rules, for sealed messages and for the lock mechanism. Seed tests check that
 * seed characters round-trip, that a settings seed plus a number suffix reads back both, and that
 * sealed text opens only with its seed. Mechanism tests chain wheels with Part and turn the cam.
 * The contact test builds the whole scene from a seed with Lock, then uses Contacts to sweep the
 * dial and record where the lever meets the cam.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The seed and sealed-message rules that the generator, the seed screen and the win screen rest on.</summary>
public class SeedRuleTests
{
    [Fact]
    public void SeedCharactersReadBackWhatTheyWroteInEitherCase()
    {
        // Each value must map back from both its upper-case and its lower-case character.
        for (int n = 0; n <= 20; n++)
        {
            Assert.Equal(n, Seeding.char2num(Seeding.num2char(n)));
            Assert.Equal(n, Seeding.char2num(char.ToLowerInvariant(Seeding.num2char(n))));
        }
    }

    [Fact]
    public void ASeedCarriesItsSettingsAndMalformedSeedsAreRefused()
    {
        LockSettings defaults = ScriptableObject.CreateInstance<LockSettings>();
        LockSettings s = ScriptableObject.CreateInstance<LockSettings>();
        s.minWheelCount = 4;
        s.maxWheelCount = 12;
        s.wheelScaleRange = 0.7f;
        s.ascension = WheelScaleAscension.Descending;
        s.tolerance = Tolerance.Narrow;
        s.fixedWheelFlies = true;
        s.allowXray = false;
        string seed = s.ToSeed() + "1F";
        // The whole seed is lower-cased except that "y" is turned back into "Y", so reading must
        // accept lower case in the other characters.
        Assert.True(LockSettings.FromSeed(seed.ToLowerInvariant().Replace("y", "Y"), defaults, out LockSettings read, out int number));
        Assert.Equal(31, number);
        // allowGyroReadout is never set on s, yet it is expected to read back as true.
        Assert.Equal((4, 12, 0.7f, WheelScaleAscension.Descending, Tolerance.Narrow, true, false, true),
            (read.minWheelCount, read.maxWheelCount, read.wheelScaleRange, read.ascension, read.tolerance, read.fixedWheelFlies, read.allowXray, read.allowGyroReadout));
        // Text after "&" must not change the active seed.
        Assert.Equal(LockSettings.GetActiveSeed(0, seed, defaults), LockSettings.GetActiveSeed(0, seed + "&ABC", defaults));
        // A settings seed with no number suffix is refused, and so is one with "XYZ" appended.
        Assert.False(LockSettings.FromSeed(s.ToSeed(), defaults, out read, out number));
        Assert.False(LockSettings.FromSeed(s.ToSeed() + "XYZ", defaults, out read, out number));
        Assert.Equal(0, LockSettings.GetActiveSeed(0, "4C7_Z", defaults));
    }

    [Fact]
    public void ASealedMessageIsPlainSeedTextAndReadsOnlyWithItsSeed()
    {
        string message = "Meet me & bring 5 €";
        string sealedText = Sobscure.SeededEncrypt(1234, message);
        // The output holds only letters, digits, "." and "-", even though the message contains
        // "&", spaces and "€".
        Assert.Matches("^[A-Za-z0-9.-]+$", sealedText);
        Assert.Equal(message, Sobscure.SeededDecrypt(1234, sealedText));
        Assert.NotEqual(message, Sobscure.SeededDecrypt(1235, sealedText));
        // Text that was not sealed decodes to an empty string.
        Assert.Equal("", Sobscure.SeededDecrypt(1234, "not&sealed"));
    }
}

/// <summary>The lock's mechanism: pins and flies, the fence on the wheels, the contact points.</summary>
public class MechanismTests
{
    /// <summary>
    /// Sets the back link driver.driven and starts the wheel 50 units behind its driver, wrapped
    /// into 0–100. For example, a driver at 20 gives -30, which wraps to 70.
    /// </summary>
    static Wheel Part(Wheel driver, float flySwing)
    {
        Wheel w = new GameObject("wheel").AddComponent<Wheel>();
        w.driver = driver;
        w.flySwing = flySwing;
        if (driver != null)
        {
            driver.driven = w;
            w.turning = Mathf.Repeat(driver.turning - 50, 100);
        }
        return w;
    }

    [Theory]
    [InlineData(0f, 98f)]
    [InlineData(0.75f, 99.5f)]
    public void APinPicksUpTheNextWheelAfterNearlyATurnAndMoveableFliesAddSlack(float flySwing, float slack)
    {
        // Turning forward 300 first carries both wheels along. The reversals then measure the free
        // travel before each wheel is picked up.
        Wheel cam = Part(null, 0), first = Part(cam, flySwing), second = Part(first, flySwing);
        cam.Turn(300, false);
        float firstAt = first.turning, secondAt = second.turning;
        // With flySwing 0 the slack is 98, so 97.5 units back leave the first wheel still. One
        // more unit moves it 0.5.
        cam.Turn(-(slack - 0.5f), false);
        Assert.Equal(firstAt, first.turning, 3);
        cam.Turn(-1, false);
        Assert.Equal(Mathf.Repeat(firstAt - 0.5f, 100), first.turning, 3);
        cam.Turn(-(slack - 1), false);
        Assert.Equal(secondAt, second.turning, 3);
        cam.Turn(-1, false);
        Assert.Equal(Mathf.Repeat(secondAt - 0.5f, 100), second.turning, 3);
        // After the reversal, the first wheel's fly sits fully swung at -flySwing.
        Assert.Equal(-flySwing, first.fly, 3);
    }

    /// <summary>The whole scene in this process, with the lock of a typed seed on the game screen.</summary>
    static SafeLock Lock(string seed)
    {
        // Each call starts from a reset engine, fresh prefs and no speaker output, and runs one
        // frame before the seed is typed.
        Engine.Reset();
        PlayerPrefs.path = Player.NewPrefs();
        PlayerPrefs.Reload();
        Speaker.output = null;
        Scene.BuildMain();
        Engine.LoadScene();
        Engine.Frame();
        LockGeneratorUI.instance.seedField.text = seed;
        LockGeneratorUI.instance.InputRNGSeed();
        return SafeLock.instance;
    }

    /// <summary>The dial readings where the lever nose meets the cam, sweeping up through the contact area.</summary>
    static List<float> Contacts(SafeLock l, float gateOffset)
    {
        Wheel wheel = l.wheels[0];
        // Puts the cam at 85 on the dial after allowing for camTurnOffset, with the gate
        // gateOffset past wheel position 35.
        l.turning = Mathf.Repeat(85 - l.camTurnOffset, 100);
        l.cam.turning = 85;
        wheel.turning = 35;
        wheel.gate = 35 + gateOffset;
        List<float> contacts = new List<float>();
        // Holding the right button, each of 120 frames moves the mouse 25 left. A reading is
        // recorded on each frame where onCam changes, except the first.
        Input.SetKey(KeyCode.Mouse1, true);
        for (int i = 0; i < 120; i++)
        {
            bool onCam = l.leverTurn.onCam;
            Input.MoveMouse(Input.mousePosition - new Vector3(25, 0));
            Engine.Frame();
            if (i > 0 && onCam != l.leverTurn.onCam) contacts.Add(l.cam.turning);
        }
        Input.SetKey(KeyCode.Mouse1, false);
        // Releasing the button and running a frame lets the next sweep start with the button up.
        Engine.Frame();
        return contacts;
    }

    [Fact]
    public void ContactPointsCloseInAsTheGateNearsTheFenceWhichDropsOnlyWithinTheTolerance()
    {
        SafeLock l = Lock("11A00Y_Z_1");
        List<float> far = Contacts(l, 20), near = Contacts(l, 2.2f), under = Contacts(l, 0.8f);
        Assert.Equal(2, far.Count);
        Assert.Equal(2, near.Count);
        Assert.True(near[1] - near[0] < far[1] - far[0], "near " + string.Join(",", near) + " far " + string.Join(",", far));
        Assert.Equal(0.43f, l.lowestFencePos, 3);

        l = Lock("11A02Y_Z_1");
        Contacts(l, 0.8f);
        Assert.True(l.lowestFencePos > 0.44f);
    }
}
