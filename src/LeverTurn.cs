using UnityEngine;

/// <summary>
/// Drives the lever, bolt and fence visuals from the cam wheel's turn by scrubbing paused animation
/// clips.
/// </summary>
public class LeverTurn : MonoBehaviour 
{
	private static LeverTurn _instance;

	public static LeverTurn instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LeverTurn>();
			}

			return _instance;
		}
	}

	[System.Serializable]
	public struct LeverKeyframe
	{
		[SerializeField]
		public float camTurning;
		[SerializeField]
		public float leverFrame;
	}

	public Wheel cam;
	public SafeLock safeLock;

	public LeverKeyframe[] raiseFrames;

	public LeverKeyframe[] retractFrames;
	[HideInInspector]
	public bool onCam = true;



	public Animation anim;
	public Transform leverObj;
	public Transform boltObj;
	public Transform boltWindowObj;



	float animTime;
	string animToPlay = "";
	bool retracting;
	
	

	public Transform camFenceObj;
	public Transform fenceLookerObj;

	[HideInInspector]public float fenceTurning;
	[HideInInspector]public float restingFenceTurning = 3.3075f;

	[HideInInspector]public bool noseDippedWithoutRetracting;


	//Locks the lever to the base raise animation frame for this frame.
	public void SetBaseRaiseThisFrame()
	{
		animToPlay = "Lever|LeverRaise";
		animTime = 0;
	}


	/// <summary>
	/// turnAmount is this frame's dial turn in 0..100 units per revolution. The return value is
	/// true while the retract animation is running.
	/// </summary>
	public bool DoUpdate(float turnAmount)
	{
		float leverCamFrame = 0;
		float camTurn = Mathf.Repeat(cam.turning, 100);
		
		// raiseFrames must be sorted by camTurning; a turn outside every segment leaves the frame
		// at 0.
		for(int x = 0; x < raiseFrames.Length - 1; x++)
		{
			if (camTurn >= raiseFrames[x].camTurning && camTurn < raiseFrames[x + 1].camTurning)
			{
				leverCamFrame = Mathf.InverseLerp(raiseFrames[x].camTurning, raiseFrames[x + 1].camTurning, camTurn);
				leverCamFrame = Mathf.Lerp(raiseFrames[x].leverFrame, raiseFrames[x + 1].leverFrame, leverCamFrame);
			}
		}

		float lowestPosAnimStuffUp = LowestPosToAnimTime(safeLock.lowestFencePos);

		leverCamFrame = Mathf.Max(lowestPosAnimStuffUp, leverCamFrame);

		// onCam is false when the fence position, not the cam profile, sets the lever height.
		onCam = leverCamFrame != lowestPosAnimStuffUp;
		
		
		// Retraction starts when a negative turn carries the cam from above the 1.3 mark to at or
		// below it, while the fence is resting low.
		if(!retracting && turnAmount < 0 &&  lowestPosAnimStuffUp <= 1)
		{
			float target = 1.3f;
			camTurn = cam.turning;
			while(camTurn - turnAmount < 50)
			{
				camTurn += 50;
				target += 50;
			}
				
			while(camTurn + turnAmount > 50)
			{
				camTurn -= 50;
				target -= 50;
			}
				
			target = Mathf.Repeat(target, 100);
			
			if(camTurn - turnAmount > target && camTurn <= target)
			{
				retracting = true;
			}
		}

		noseDippedWithoutRetracting = false;

		if (!retracting && turnAmount > 0 && lowestPosAnimStuffUp <= 1)
		{
			//check if cam is on lowest tumbler, currentmode is forwards and the player is resetting the lever
			//without raising it.
			//this registers "nose diving" so we can play a sound effect.
			float target = 1.3f;
			camTurn = cam.turning;

			//Wrap stuff around 50 so it can detect at turn 99 aswell as turn 1
			//also protects from if turnAmount is too big and it jumps 50 to -50
			//e.g. 45+6 = 51, so do the else clause and adjust target
			while (camTurn - turnAmount < 50)
			{
				camTurn += 50;
				target += 50;
			}

			while (camTurn + turnAmount > 50)
			{
				camTurn -= 50;
				target -= 50;
			}

			target = Mathf.Repeat(target, 100);

			if (camTurn - turnAmount <= target && camTurn > target)
			{
				noseDippedWithoutRetracting = true;
			}
		}

		
		// (do lever raise stuffs first because if we retract this frame, retract frames override raise ones )
		if(retracting)
		{
			animToPlay = "Lever|LeverRetract";
			camTurn = cam.turning;
			// Retract keyframes are on a 50..150 scale, so small turns are shifted up by 100, for
			// example 3 becomes 103; retraction ends past 101.3.
			if(camTurn < 50)
			{
				camTurn += 100;
			}
			
			for(int x = 0; x < retractFrames.Length - 1; x++)
			{
				if (camTurn >= retractFrames[x].camTurning && camTurn < retractFrames[x + 1].camTurning)
				{
					leverCamFrame = Mathf.InverseLerp(retractFrames[x].camTurning, retractFrames[x + 1].camTurning, camTurn);
					leverCamFrame = Mathf.Lerp(retractFrames[x].leverFrame, retractFrames[x + 1].leverFrame, leverCamFrame);
				}
			}
			
			if(camTurn > 101.3f)
			{
				retracting = false;
			}
			
			animTime = leverCamFrame * 0.01f;
		}

		// (do lever raise stuffs second)
		if (!retracting)
		{
			animToPlay = "Lever|LeverRaise";
			// Keyframe frames are 0..100 while normalizedTime is 0..1.
			animTime = leverCamFrame * 0.01f;
		}



		//Make the bolt stuff move along with the lever horizontally.


		float boltLocX = boltObj.parent.InverseTransformPoint(leverObj.position).x;

		boltObj.localPosition = new Vector3(boltLocX, boltObj.localPosition.y, boltObj.localPosition.z);


		
		// (determine the current rotation of the fence relative to the cam)
		fenceLookerObj.LookAt(camFenceObj, fenceLookerObj.parent.up);
		Vector3 loc = fenceLookerObj.parent.InverseTransformDirection(fenceLookerObj.forward).normalized;
		float ang = (Mathf.Atan2(loc.z, loc.x) * Mathf.Rad2Deg * -1) - 90;
		// Converts the fence angle from degrees to dial units, 100 per turn, capped at the resting
		// value.
		fenceTurning = remap(0, 360, 0, 100, ang);
		fenceTurning = Mathf.Min(fenceTurning, restingFenceTurning);
		
		
		
		return retracting;
		
		
	}
	
	void LateUpdate()
	{
		// Speed 0 freezes the clip so normalizedTime alone sets the pose. Run in LateUpdate, after
		// DoUpdate has chosen the clip and time.
		anim.Play(animToPlay);
		anim[animToPlay].speed = 0;
		anim[animToPlay].normalizedTime = animTime;
	}

	/// <summary>
	/// Maps 0.43..0.54 to 0..100 and clamps outside it.
	/// </summary>
	float LowestPosToAnimTime(float lp)
	{
		//0.43 = barely broken
		//0.54 = snapped
		return Mathf.InverseLerp(0.43f, 0.54f, lp) * 100;
	}

	static float lerp(float a, float b, float t)
	 {
	     return (1 - t) * a + b * t;
	 }
 
	 static float invLerp(float a, float b, float v)
	 {
	     return (v - a) / (b - a);
	 }
 
	 /// <summary>
	 /// Unclamped: for example remap(0,360,0,100,720) gives 200.
	 /// </summary>
	 public static float remap(float a1, float b1, float a2, float b2, float v)
	 {
	     var t = invLerp(a1, b1, v);
	     return lerp(a2, b2, t);
	 }
}
