using UnityEngine;

/// <summary>
/// One wheel of the pack (the cam is a Wheel too, turned by the dial). The pin of the part before
/// it picks it up after nearly a turn of slack; a moveable fly swings between its blocks first.
/// turning is in dial units, 100 a turn.
/// </summary>
public class Wheel : MonoBehaviour
{
	[HideInInspector]public float turning;
	[HideInInspector]public float fly;

	// Set by SafeLock when the lock is built. The cam has no driver: it turns with the dial.
	[HideInInspector]public Wheel driver;
	[HideInInspector]public Wheel driven;
	[HideInInspector]public float pinWidth = 1f;
	[HideInInspector]public float flySwing;
	[HideInInspector]public float gate;
	[HideInInspector]public float rimHeight = 0.5f;

	public Transform flyObj;

	public GameObject an_Pin;
	public GameObject an_Fly;
	public GameObject an_FlyBlockA;
	public GameObject an_FlyBlockB;
	public GameObject an_Wheel;
	public GameObject an_Gate;

	/// <summary>
	/// amount is how far the driver turned this frame. What this wheel moves is passed on to the
	/// next one; live plays the pickup sound when the pin meets the fly. Turn(0, false) only
	/// re-applies the state to the transforms.
	/// </summary>
	public void Turn(float amount, bool live)
	{
		float moved = amount;
		if(driver != null)
		{
			// The gap from this wheel's fly round to the driver's pin, before and after this turn.
			float gapBefore = Mathf.Repeat(driver.turning - amount - turning - fly, 100);
			float gap = gapBefore + amount;
			moved = 0;
			if(gap > 100 - pinWidth)
			{
				moved = gap - (100 - pinWidth);
			}
			if(gap < pinWidth)
			{
				moved = gap - pinWidth;
			}
			if(live && ((gapBefore < 100 - pinWidth && gap >= 100 - pinWidth) || (gapBefore > pinWidth && gap <= pinWidth)))
			{
				SafeLock.instance.WheelPickup();
			}

			// The fly swings between its two blocks before the wheel itself moves.
			float swing = Mathf.Clamp(fly + moved, -flySwing, flySwing) - fly;
			fly += swing;
			moved -= swing;
		}
		turning = Mathf.Repeat(turning + moved, 100);

		transform.localEulerAngles = new Vector3(0, 0, turning * 3.6f);
		if(flyObj != null)
		{
			flyObj.localEulerAngles = new Vector3(0, 0, fly * 3.6f);
		}

		if(driven != null)
		{
			driven.Turn(moved, live);
		}
	}

	/// <summary>
	/// How far from the fence this wheel holds it: its rim height, lower within the gate, down to
	/// 0.43 (the fence drops in) when the gate is under the fence within the tolerance.
	/// </summary>
	public float FenceHeight(float tolerance)
	{
		float offGate = Mathf.Abs(Mathf.Repeat(turning - gate + 50, 100) - 50);
		return Mathf.Lerp(0.43f, rimHeight, (offGate - tolerance) / 2f);
	}

	public void SaveWheel(string key)
	{
		PlayerPrefs.SetFloat("wheelTurning" + key, turning);
		PlayerPrefs.SetFloat("wheelFly" + key, fly);
	}

	public void LoadWheel(string key)
	{
		turning = PlayerPrefs.GetFloat("wheelTurning" + key, turning);
		fly = PlayerPrefs.GetFloat("wheelFly" + key, fly);
	}

	public void HideAnnotations()
	{
		an_Pin.SetActive(false);
		an_Fly.SetActive(false);
		an_FlyBlockA.SetActive(false);
		an_FlyBlockB.SetActive(false);
		an_Wheel.SetActive(false);
		an_Gate.SetActive(false);
	}
}
