using UnityEngine;
using TMPro;

/// <summary>
/// The lock: builds the wheel pack from the seed, turns the dial, cam and wheels, lets the fence
/// down onto the wheels and cracks the safe when the bolt is retracted.
/// </summary>
public class SafeLock : MonoBehaviour
{
	private static SafeLock _instance;

	public static SafeLock instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SafeLock>();
			}

			return _instance;
		}
	}

	public LockSettings lockSettings;
	public LockSettings defaultLockSettings;

	[HideInInspector]public int seedNum;
	[HideInInspector]public int activeSeedNum;
	[HideInInspector]public bool generatedFromSeed;
	[HideInInspector]public bool safeHasBeenCracked;
	[HideInInspector]public float turning;
	[HideInInspector]public float camTurnOffset;
	[HideInInspector]public float lowestFencePos = 0.54f;
	[HideInInspector]public Wheel[] wheels;
	[HideInInspector]public int[] combination;

	public Transform dial;
	public Wheel cam;
	public Wheel wheelPrefab;
	public Transform wheelHolder;
	public float wheelSpacing = 0.05f;
	public LeverTurn leverTurn;
	public Stopwatch stopwatch;
	public WinUI winUI;
	public TextMeshPro combinationText;
	public TMP_Text gyroText;

	public AudioSource audioSource;
	public AudioSource scrapeSource;
	public AudioClip contactSound;
	public AudioClip pickupSound;
	public AudioClip noseDipSound;

	// Pin half widths and fly swing in dial units; the slack of one wheel is 100 - 2 * (pin - swing).
	const float pinWidth = 1f;
	const float moveableFlySwing = 0.75f;
	// Where the cam's notch lets the lever nose drop to the bolt (LeverTurn's retraction mark).
	const float retractMark = 1.3f;

	void Start()
	{
		// Runs after UIStuff's Start, so a resumed cracked lock lands on the win screen.
		if(!SessionKeeper.LoadSession())
		{
			lockSettings = ScriptableObject.CreateInstance<LockSettings>();
			lockSettings.CopyFrom(defaultLockSettings);
			BuildLock();
		}
	}

	public void BuildLock()
	{
		generatedFromSeed = lockSettings.seed != null && lockSettings.seed != "";
		if(!generatedFromSeed)
		{
			// Made as the lock generator makes a seed, so it can be saved and typed back.
			string seed = lockSettings.ToSeed() + LockGeneratorUI.GetRandomRNGSeed(out seedNum);
			activeSeedNum = LockSettings.GetActiveSeed(seedNum, seed, defaultLockSettings);
			if(lockSettings.sealedMessage != null && lockSettings.sealedMessage != "")
			{
				seed += "&" + Sobscure.SeededEncrypt(activeSeedNum, lockSettings.sealedMessage);
			}
			lockSettings.seed = seed;
		}
		else
		{
			LockSettings parsed;
			LockSettings.FromSeed(lockSettings.seed, defaultLockSettings, out parsed, out seedNum);
			Destroy(parsed);
			activeSeedNum = LockSettings.GetActiveSeed(seedNum, lockSettings.seed, defaultLockSettings);
		}
		// Everything below comes from the seeded Random alone, so one seed gives one lock.
		Random.InitState(activeSeedNum);

		int count = Mathf.Max(0, Random.Range(lockSettings.minWheelCount, lockSettings.maxWheelCount + 1));
		float[] sizes = new float[count];
		for(int i = 0; i < count; i++)
		{
			sizes[i] = Random.Range(1 - lockSettings.wheelScaleRange * 0.5f, 1f);
		}
		if(lockSettings.ascension == WheelScaleAscension.Ascending)
		{
			System.Array.Sort(sizes);
		}
		if(lockSettings.ascension == WheelScaleAscension.Descending)
		{
			System.Array.Sort(sizes, (a, b) => b.CompareTo(a));
		}
		camTurnOffset = Random.Range(0f, 100f);

		float flySwing = lockSettings.fixedWheelFlies ? 0 : moveableFlySwing;
		combination = MakeCombination(count, 100 - 2 * (pinWidth - flySwing));

		if(wheels != null)
		{
			for(int i = 0; i < wheels.Length; i++)
			{
				Destroy(wheels[i].gameObject);
			}
		}

		turning = 0;
		cam.turning = camTurnOffset;
		cam.fly = 0;
		wheels = new Wheel[count];
		Wheel before = cam;
		for(int i = 0; i < count; i++)
		{
			Wheel w = Instantiate(wheelPrefab, wheelHolder);
			w.gameObject.SetActive(true);
			w.transform.localPosition = new Vector3(0, 0, (i + 1) * wheelSpacing);
			w.transform.localScale = new Vector3(sizes[i], sizes[i], 1);
			w.driver = before;
			w.pinWidth = pinWidth;
			w.flySwing = flySwing;
			w.fly = 0;
			// At rest, half a turn from its driver's pin.
			w.turning = Mathf.Repeat(before.turning - 50, 100);
			// Bigger wheels hold the fence higher, so the contact points tell the wheels apart.
			w.rimHeight = 0.47f + 0.1f * (sizes[i] - 0.5f);
			// Wheel j is set by number N-j+1, turned its way, with the pins' offsets of the wheels before it.
			int k = count - 1 - i;
			w.gate = Mathf.Repeat(combination[k] + camTurnOffset + (i + 1) * Direction(k, count) * (pinWidth - flySwing), 100);
			before.driven = w;
			before = w;
			wheels[i] = w;
		}
		before.driven = null;
		// The lever starts at rest: a cam past the retraction ends one left over from the last lock.
		cam.turning = 25;
		leverTurn.DoUpdate(0);
		cam.turning = camTurnOffset;
		cam.Turn(0, false);
		lowestFencePos = FencePos();

		safeHasBeenCracked = false;
		stopwatch.ResetTime();
		if(lockSettings.winnable)
		{
			stopwatch.StartTime();
		}
		else
		{
			stopwatch.StopTime();
		}

		leverTurn.SetBaseRaiseThisFrame();
		GameControl.instance.NewLock();
		UIStuff.instance.TutorialDisplay(lockSettings);
		SeedDisplayPanel.UpdateSeedDisplays(lockSettings.seed);

		// Dialling order: the last number is dialled turning left (up), then right retracts the bolt.
		string note = "";
		for(int k = 0; k < count; k++)
		{
			note += (k > 0 ? " - " : "") + (Direction(k, count) > 0 ? "L" : "R") + combination[k];
		}
		combinationText.text = note;
		if(lockSettings.showCombination)
		{
			GameControl.instance.combinationPostit.SetActive(true);
		}
	}

	/// <summary>
	/// The way number k of count is dialled: the last turning left (+1), each one before it the other way.
	/// </summary>
	static float Direction(int k, int count)
	{
		return (count - 1 - k) % 2 == 0 ? 1 : -1;
	}

	/// <summary>
	/// Numbers that the usual procedure can dial: after number k-1 the next is reached before the
	/// following wheel would be picked up, and the bolt is retracted before the first wheel moves.
	/// </summary>
	int[] MakeCombination(int count, float slack)
	{
		int[] numbers = new int[count];
		for(int k = 0; k < count; k++)
		{
			for(int tries = 0; tries < 1000; tries++)
			{
				numbers[k] = Random.Range(0, 100);
				bool ok = true;
				if(k > 0)
				{
					float travel = Mathf.Repeat(Direction(k, count) * (numbers[k] - numbers[k - 1]), 100);
					if(travel == 0)
					{
						travel = 100;
					}
					ok = travel + 100 * (count - k) < (count - k + 1) * slack - 1;
				}
				if(k == count - 1)
				{
					ok = ok && Mathf.Repeat(numbers[k] + camTurnOffset - retractMark, 100) < slack - 12;
				}
				if(ok)
				{
					break;
				}
			}
		}
		return numbers;
	}

	float FencePos()
	{
		float tolerance = 1.2f;
		if(lockSettings.tolerance == Tolerance.Medium)
		{
			tolerance = 0.7f;
		}
		if(lockSettings.tolerance == Tolerance.Narrow)
		{
			tolerance = 0.35f;
		}
		float pos = 0.43f;
		for(int i = 0; i < wheels.Length; i++)
		{
			pos = Mathf.Max(pos, wheels[i].FenceHeight(tolerance));
		}
		return pos;
	}

	void Update()
	{
		if(wheels == null)
		{
			return;
		}

		float turn = UIStuff.inMenu ? 0 : GameControl.instance.dialDragTurn;
		turning = Mathf.Repeat(turning + turn, 100);
		dial.localEulerAngles = new Vector3(0, 0, turning * 3.6f);
		cam.Turn(turn, true);
		lowestFencePos = FencePos();

		bool wasOnCam = leverTurn.onCam;
		bool retracting = leverTurn.DoUpdate(turn);
		if(turn != 0 && leverTurn.onCam != wasOnCam)
		{
			audioSource.PlayOneShot(contactSound, SettingsScript.volumeContactPoints);
			ForceFeedback.instance.RumbleContact();
			GameControl.instance.dialDragGentleStopWait = 0.15f;
		}
		if(leverTurn.noseDippedWithoutRetracting)
		{
			audioSource.PlayOneShot(noseDipSound, SettingsScript.volumeContactPoints);
		}

		bool scraping = turn != 0 && leverTurn.onCam;
		if(scraping != scrapeSource.isPlaying)
		{
			if(scraping)
			{
				scrapeSource.volume = SettingsScript.volumeScraping;
				scrapeSource.Play();
			}
			else
			{
				scrapeSource.Stop();
			}
			ForceFeedback.instance.RumbleScrape(scraping);
		}

		// Carried through: the cam has turned back to the end of the retraction.
		float camRetract = cam.turning < 50 ? cam.turning + 100 : cam.turning;
		if(retracting && !safeHasBeenCracked && camRetract <= leverTurn.retractFrames[0].camTurning)
		{
			safeHasBeenCracked = true;
			stopwatch.StopTime();
			if(lockSettings.winnable)
			{
				winUI.WinNow(true);
			}
		}

		if(gyroText.gameObject.activeInHierarchy)
		{
			gyroText.text = turning.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public void WheelPickup()
	{
		audioSource.PlayOneShot(pickupSound, SettingsScript.volumeWheelPickups);
		ForceFeedback.instance.RumblePickup();
	}
}
