/*
 * Drives the safe-cracking scene. It turns player input into camera orbit and zoom and into a
 * per-frame dial turn, toggles the solving aids, and saves or restores that state. NewLock sets up
 * each lock from safeLock.lockSettings: door visibility, which tool buttons show, and the used
 * flags. Update runs every frame and reads Sinput, writes dialDragTurn, then moves camOrigin and
 * camObj. Every aid toggle follows one pattern, and DisableAllAids sets silent so forced disables
 * play no sound. LoadSession calls Init first, so the starting camera values are taken from the
 * scene before saved values overwrite them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameControl : MonoBehaviour
{
	private static GameControl _instance;

	/// <summary>
	/// Finds the scene's GameControl lazily on first access; if none exists, it stays null and the
	/// search repeats on the next access.
	/// </summary>
	public static GameControl instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameControl>();
			}

			return _instance;
		}
	}
	
	
	/// <summary>
	/// Each flag records that an aid was switched on before the safe was cracked. NewLock resets
	/// them and SaveSession stores them.
	/// </summary>
	[HideInInspector]public bool spectroUsed;
	[HideInInspector]public bool zoomcamUsed;
	[HideInInspector]public bool gyroUsed;
	[HideInInspector]public bool xrayUsed;
	[HideInInspector]public bool combinationUsed;
	



	/// <summary>
	/// Aid flags go through SessionKeeper while camera rotation and zoom go to PlayerPrefs; camPos
	/// is not saved and is recomputed in Update.
	/// </summary>
	public void SaveSession()
	{
		SessionKeeper.SetBool("spectroUsed", spectroUsed);
		SessionKeeper.SetBool("zoomcamUsed", zoomcamUsed);
		SessionKeeper.SetBool("gyroUsed", gyroUsed);
		SessionKeeper.SetBool("xrayUsed", xrayUsed);
		SessionKeeper.SetBool("combinationUsed", combinationUsed);

		PlayerPrefs.SetFloat("camRot_x", camRot.x);
		PlayerPrefs.SetFloat("camRot_y", camRot.y);
		PlayerPrefs.SetFloat("camRot_z", camRot.z);
		PlayerPrefs.SetFloat("camZoom", camZoom);

		SessionKeeper.SetBool("spectroEnabled", spectroEnabled);
		SessionKeeper.SetBool("zoomCamEnabled", zoomCamEnabled);
		SessionKeeper.SetBool("gyroReadoutEnabled", gyroReadoutEnabled);
		SessionKeeper.SetBool("xrayEnabled", xrayEnabled);
		SessionKeeper.SetBool("combinationEnabled", combinationEnabled);
		SessionKeeper.SetBool("stopwatchEnabled", stopwatchEnabled);
	}

	public void LoadSession()
	{
		Init();

		// Used and enabled flags default to false when no key exists, while the camera values
		// below default to their current values.
		spectroUsed = SessionKeeper.GetBool("spectroUsed", false);
		zoomcamUsed = SessionKeeper.GetBool("zoomcamUsed", false);
		gyroUsed = SessionKeeper.GetBool("gyroUsed", false);
		xrayUsed = SessionKeeper.GetBool("xrayUsed", false);
		combinationUsed = SessionKeeper.GetBool("combinationUsed", false);

		camRot.x = PlayerPrefs.GetFloat("camRot_x", camRot.x);
		camRot.y = PlayerPrefs.GetFloat("camRot_y", camRot.y);
		camRot.z = PlayerPrefs.GetFloat("camRot_z", camRot.z);
		camZoom = PlayerPrefs.GetFloat("camZoom", camZoom);

		spectroEnabled = SessionKeeper.GetBool("spectroEnabled", false);
		zoomCamEnabled = SessionKeeper.GetBool("zoomCamEnabled", false);
		gyroReadoutEnabled = SessionKeeper.GetBool("gyroReadoutEnabled", false);
		xrayEnabled = SessionKeeper.GetBool("xrayEnabled", false);
		combinationEnabled = SessionKeeper.GetBool("combinationEnabled", false);
		stopwatchEnabled = SessionKeeper.GetBool("stopwatchEnabled", false);

		// Saved flags are applied straight to the objects rather than through the Toggle methods,
		// so no sound plays, no used flag changes and the allow settings are not checked.
		spectrogramObj.SetActive(spectroEnabled);
		spectrographyScript.enabled = spectroEnabled;
		if(spectroEnabled)
		{
			spectrographyScript.ClearScreen();
		}

		zoomCam.SetActive(zoomCamEnabled);

		gyroDisplay.SetActive(gyroReadoutEnabled);
		gyro.SetActive(gyroReadoutEnabled);

		if(xrayEnabled)
		{
			safeDoor.material = xrayDoorMat;
		}
		else
		{
			safeDoor.material = solidDoorMat;
		}

		// As in ToggleXRay, a removed door keeps the inner door hidden.
		safeDoorInner.enabled = !xrayEnabled && !safeLock.lockSettings.removeDoor;

		combinationPostit.SetActive(combinationEnabled);

		stopwatch.SetActive(stopwatchEnabled);
	}


	private bool initialised;
	/// <summary>
	/// Init is guarded by initialised, so whichever of Start or LoadSession runs first does the
	/// setup and the other call returns at once.
	/// </summary>
	void Start()
	{
		Init();
	}

	void Init()
	{
		if(initialised) return;
		initialised = true;

		// DisableAllAids does nothing if lockSettings is still null at this point.
		DisableAllAids();
		
		camPos = camOrigin.localPosition;
		camPosStart = camOrigin.localPosition;
		// Zoom is the camera's local z, a negative distance behind camOrigin, which is the pivot
		// that camRot rotates.
		camZoom = camObj.localPosition.z;
		camZoomStart = camZoom;
		camRotStart = camRot;
		mainCam = camObj.GetComponent<Camera>();
	}

	public Transform camOrigin;
	Vector3 camPos;
	
	public Transform camObj;
	Camera mainCam;
	/// <summary>
	/// Euler angles for camOrigin, where x is pitch and y is yaw. The zoom default below equals the
	/// closest limit used by the clamp in Update.
	/// </summary>
	Vector3 camRot = new Vector3(21, 0, 0);
	float camZoom = -1.341f;
	Vector3 camPosStart;
	float camZoomStart = -1.341f;
	Vector3 camRotStart = new Vector3(21, 0, 0);
	
	public SafeLock safeLock;
	
	public AudioClip popOn;
	public AudioClip popOff;
	public AudioClip xrayOn;
	public AudioClip xrayOff;
	public AudioSource audioSource;
	
	//tools
	public GameObject button_spectro;
	public GameObject button_zoomCam;
	public GameObject button_gyro;
	public GameObject button_xray;
	public GameObject button_combination;

	public GameObject toolUI_divider;
	public GameObject button_stopwatch;

	public Renderer[] safeRenderers;


	/// <summary>
	/// Uses the forced path of each toggle, which skips the allow check, always ends off, and marks
	/// nothing as used. The combination note is left alone when the lock shows the combination.
	/// </summary>
	public void DisableAllAids()
	{
		if(safeLock.lockSettings == null){return;}

		silent=true;

		ToggleSpectrogram(true);
		ToggleZoomCam(true);
		ToggleGyroReadout(true);
		ToggleXRay(true);
		ToggleStopwatch(true);

		if(!safeLock.lockSettings.showCombination)
		{
			ToggleCombination(true);
		}

		silent=false;

	}

	/// <summary>
	/// Called for each newly built lock. Setting dontDisable keeps the aids as they are.
	/// combinationUsed starts as showCombination, so a lock that shows its combination already
	/// counts it as used.
	/// </summary>
	public void NewLock(bool dontDisable = false)
	{
		for(int i=0; i<safeRenderers.Length; i++)
		{
			safeRenderers[i].enabled = !safeLock.lockSettings.removeDoor;
		}
		
		
		if(!dontDisable)
		{
			DisableAllAids();
		}
		
		if(safeLock.lockSettings.resetCameraOnBuild)
		{
			ResetCamera();
		}
		
		button_spectro.SetActive(safeLock.lockSettings.allowSpectrogram);
		button_zoomCam.SetActive(safeLock.lockSettings.allowZoomCam);
		button_gyro.SetActive(safeLock.lockSettings.allowGyroReadout);
		button_xray.SetActive(safeLock.lockSettings.allowXray);
		button_combination.SetActive(safeLock.lockSettings.allowCombination);

		button_stopwatch.SetActive(safeLock.lockSettings.winnable);

		if(safeLock.lockSettings.winnable)//if there's atleast one tool in lockSettings,
		{
			if(safeLock.lockSettings.allowSpectrogram || 
				safeLock.lockSettings.allowZoomCam || 
				safeLock.lockSettings.allowGyroReadout ||
				safeLock.lockSettings.allowXray ||
				safeLock.lockSettings.allowCombination)
			{
				// The divider appears only when the stopwatch button is visible and at least one
				// other tool button is visible too.
				toolUI_divider.SetActive(true);
			}
			else
			{
				toolUI_divider.SetActive(false);
			}
		}
		else
		{
			toolUI_divider.SetActive(false);
		}

		spectroUsed = false;
		zoomcamUsed = false;
		gyroUsed = false;
		xrayUsed = false;
		combinationUsed = safeLock.lockSettings.showCombination;
	}

	/// <summary>
	/// Only the targets change: Update applies camRot and camZoom on its next run, and camOrigin
	/// eases back toward camPos through the Lerp.
	/// </summary>
	public void ResetCamera()
	{
		camPos = camPosStart;
		camZoom = camZoomStart;
		camRot = camRotStart;
	}

	/// <summary>
	/// Checks the mouse pointer first, then each active touch by its fingerId, because touches are
	/// not covered by the parameterless check.
	/// </summary>
	public static bool PointerIsOverUIObject()
	{
		if(EventSystem.current.IsPointerOverGameObject())
		{
			return true;
		}
		
		for(int i=0; i<Input.touches.Length; i++)
		{
			if(EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId)) 
			{
				return true;
			}
		}
		
		return false;
	}

	

	bool draggingCam;
	bool draggingDial;
	public MeshCollider[] dialColliders;
	Vector3 dialDragFrom;
	/// <summary>
	/// Output of Update, measured so that one full revolution equals 100 units and one frame's
	/// value stays within -50 to 50.
	/// </summary>
	[HideInInspector]public float dialDragTurn;
	/// <summary>
	/// Counted down by Update; while it is above zero, a dial drag yields a zero turn even though
	/// the pointer keeps being tracked.
	/// </summary>
	[HideInInspector]public float dialDragGentleStopWait;

	public Transform dialDragTransform;


	void Update()
	{
		// An open menu cancels any drag so that input does not leak into the scene.
		if(UIStuff.inMenu)
		{
			draggingCam = false;
			draggingDial = false;
			dialDragTurn = 0;
			return;
		}
		
		// Releasing the turn button ends both kinds of drag and zeroes the turn.
		if(!Sinput.GetButton("Mouse Turn"))
		{
			draggingCam = false;
			draggingDial = false;
			dialDragTurn = 0;
		}

		if(Sinput.GetButtonDown("Mouse Turn"))
		{
			bool hoveringUI = PointerIsOverUIObject();
			if(!draggingDial && !hoveringUI)
			{
				Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);

				RaycastHit hit = new RaycastHit();
				float chosenDist = 9999;
				for(int i=0; i<dialColliders.Length; i++)
				{
					// Collider 0 can always be grabbed, but the others only when X-ray is on or
					// the door is removed. Any hit starts a dial drag, and the nearest hit becomes
					// the drag anchor.
					if(dialColliders[i].Raycast(ray, out hit, 100))
					{
						if(i<1 || xrayEnabled || safeLock.lockSettings.removeDoor)
						{
							draggingDial = true;
							if(hit.distance < chosenDist)
							{
								chosenDist = hit.distance;
								dialDragFrom = hit.point;
							}
						}
					}
				}
			}

			// A press that misses every grabbable dial and is not over UI orbits the camera
			// instead.
			if(!draggingCam && !draggingDial && !hoveringUI)
			{
				draggingCam = true;
			}
		}

		

		if(draggingDial)
		{
			dialDragGentleStopWait -= Time.deltaTime;

			// The pointer is projected onto a plane through the last drag point that faces along
			// the dial's axis. When the camera sees that plane edge-on, with |dot| below 0.45
			// (more than about 63 degrees off axis), a plane facing the camera is used so the
			// raycast stays stable.
			Plane vertPlane = new Plane(dialDragTransform.forward, dialDragFrom);
			if(Mathf.Abs(Vector3.Dot(vertPlane.normal, mainCam.transform.forward)) < 0.45f)
			{
				vertPlane = new Plane(mainCam.transform.forward, dialDragFrom);
			}

			Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
			float t = 0;
			if(vertPlane.Raycast(ray, out t))
			{
				Vector3 hitPoint = ray.GetPoint(t);
				Vector3 locHitPoint = dialDragTransform.InverseTransformPoint(hitPoint);
				// The turn is the angle of the new point minus the angle of the old point around
				// the dial's local z axis. Moving dialDragFrom afterwards makes each frame report
				// only its own increment.
				float turnAmount = Mathf.Atan2(locHitPoint.y, locHitPoint.x);
				
				locHitPoint = dialDragTransform.InverseTransformPoint(dialDragFrom);
				turnAmount -= Mathf.Atan2(locHitPoint.y, locHitPoint.x);

				

				// Degrees are mapped from -180..180 onto -50..50; for example, 36 degrees gives
				// invLerp 0.6, which lerps to 10 units.
				dialDragTurn = LeverTurn.remap(-180, 180, -50, 50, turnAmount * Mathf.Rad2Deg);
				dialDragFrom = hitPoint;

				if(dialDragGentleStopWait > 0)
				{
					dialDragTurn = 0;
				}


				// Crossing the atan2 seam can give nearly a full turn. For example, moving from
				// 170 to -170 degrees gives -340, which maps to -94.4; adding 100 leaves the true
				// 20-degree step of 5.6 units.
				while(dialDragTurn < -50)
				{
					dialDragTurn += 100;
				}
				while(dialDragTurn > 50)
				{
					dialDragTurn -= 100;
				}
			}

		}
		else
		{
			dialDragTurn = 0;
			if(Sinput.GetButton("Horizontal Mouse Turn"))
			{
				// Without a dial drag, holding the horizontal-turn button turns the dial by
				// horizontal mouse movement, with the sign reversed.
				dialDragTurn = - Input.GetAxis("Mouse Horizontal") * Sinput.mouseSensitivity * 0.1f;
			}
		}



		//Cam Movement
		if(Sinput.PrefersDeltaUse("Look Horizontal"))
		{
			// When Sinput prefers delta use, the axis is scaled by deltaTime times 150, so a full
			// value turns 150 degrees per second. Otherwise it counts as a per-frame amount times
			// 0.8, and only during a camera drag.
			camRot.y += Sinput.GetAxis("Look Horizontal") * Time.deltaTime * 150;
		}
		else if(draggingCam)
		{
			camRot.y += Sinput.GetAxis("Look Horizontal") * 0.8f;
		}

		if(Sinput.PrefersDeltaUse("Look Vertical"))
		{
			camRot.x -= Sinput.GetAxis("Look Vertical") * Time.deltaTime * 150;
		}
		else if(draggingCam)
		{
			camRot.x -= Sinput.GetAxis("Look Vertical") * 0.8f;
		}

		// Pitch stays just inside plus or minus 90 degrees so the orbit never passes straight over
		// the top.
		camRot.x = Mathf.Clamp(camRot.x, -89.5f, 89.5f);
		
		if(!xrayEnabled && !safeLock.lockSettings.removeDoor)
		{
			// With the door solid, yaw is limited to the front half. With X-ray or no door, the
			// camera can circle fully and yaw is wrapped into -180..180 instead.
			camRot.y = Mathf.Clamp(camRot.y, -89.5f, 89.5f);
		}
		else
		{
			//easier controlls when using X-Ray
			while(camRot.y >180)
			{
				camRot.y -= 360;
			}

			while(camRot.y < -180)
			{
				camRot.y += 360;
			}
		}

		camOrigin.localEulerAngles = camRot;



		if(Sinput.PrefersDeltaUse("Zoom"))
		{
			// Zoom subtracts the axis, so positive input moves the camera closer. The clamp keeps
			// it between -10.5 (farthest) and -1.341 (closest).
			camZoom -= Sinput.GetAxis("Zoom") * Time.deltaTime * 2;
		}
		else
		{
			camZoom -= Sinput.GetAxis("Zoom") * 0.5f;
		}
		camZoom = Mathf.Clamp(camZoom, -10.5f, -1.341f);
		camObj.localPosition = new Vector3(0, 0, camZoom);
		
		
		//camera offset (for x-ray mode workaround)
		if(!xrayEnabled && !safeLock.lockSettings.removeDoor)
		{
			camPos = camPosStart;
		}
		else
		{
			// When the view is from the side or back (yaw at or beyond 75 degrees) with the inside
			// visible, the orbit centre moves to the mean of safeLock.cam and every wheel. The
			// divisor is Length+1 because the cam is counted too, so a cam with three wheels
			// divides by 4.
			if(camRot.y >= 75 || camRot.y <= -75)
			{
				Vector3 targetPos = safeLock.cam.transform.position;
				for(int i=0; i<safeLock.wheels.Length; i++)
				{
					targetPos += safeLock.wheels[i].transform.position;
				}
				targetPos /= safeLock.wheels.Length +1;

				camPos = camOrigin.parent.InverseTransformPoint(targetPos);
			}
			else
			{
				camPos = camPosStart;
			}
			
		}
		// Blending by deltaTime times 6 eases the pivot toward its target instead of snapping it.
		camOrigin.localPosition = Vector3.Lerp(camOrigin.localPosition, camPos, Time.deltaTime * 6f);
		
		
		
		
		
		
		//Toggles
		if(Sinput.GetButtonDown("Toggle Spectrogram"))
		{
			ToggleSpectrogram();
		}

		if(Sinput.GetButtonDown("Toggle Mounted Camera"))
		{
			ToggleZoomCam();
		}

		if(Sinput.GetButtonDown("Toggle Gyroscopic Sensor"))
		{
			ToggleGyroReadout();
		}

		if(Sinput.GetButtonDown("Toggle X-Ray"))
		{
			ToggleXRay();
		}

		if(Sinput.GetButtonDown("Toggle Combination Display"))
		{
			ToggleCombination();
		}

		if(Sinput.GetButtonDown("Toggle Stopwatch"))
		{
			ToggleStopwatch();
		}

		if(Sinput.GetButtonDown("Next Tutorial"))
		{
			// Tutorial stepping needs ToolWheel.framesSinceVisible above 5 and a matching tutorial
			// set in lockSettings.
			if(ToolWheel.framesSinceVisible > 5)
			{
				if(safeLock.lockSettings.nextTutorial != null)
				{
					uistuff.NextTutorial();
				}
			}
		}
		
		if(Sinput.GetButtonDown("Previous Tutorial"))
		{
			if(ToolWheel.framesSinceVisible > 5)
			{
				if(safeLock.lockSettings.prevTutorial != null)
				{
					uistuff.PreviousTutorial();
				}
			}
		}
	}

	public GameObject zoomCam;
	bool zoomCamEnabled = false;
	/// <summary>
	/// This is the pattern shared by every toggle. It returns without change if there are no
	/// settings, or if the aid is not allowed and the call is not forced. A forced call always ends
	/// off, plays no sound, and skips the used flag, which is set only when switching on before the
	/// safe is cracked.
	/// </summary>
	public void ToggleZoomCam(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);

		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.allowZoomCam && !forceDisable){return;}

		zoomCamEnabled = !zoomCamEnabled;
		if(forceDisable)
		{
			zoomCamEnabled = false;
		}
		zoomCam.SetActive(zoomCamEnabled);

		if(!forceDisable)
		{
			PopOnPopOff(zoomCamEnabled);

			if(zoomCamEnabled)
			{
				if(!safeLock.safeHasBeenCracked)
				{
					zoomcamUsed = true;
				}
			}
		}
	}

	public GameObject spectrogramObj;
	public Spectrography spectrographyScript;
	bool spectroEnabled = false;
	public void ToggleSpectrogram(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);

		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.allowSpectrogram && !forceDisable){return;}

		spectroEnabled = !spectroEnabled;
		if(forceDisable)
		{
			spectroEnabled = false;
		}
		spectrogramObj.SetActive(spectroEnabled);
		spectrographyScript.enabled = spectroEnabled;
		if(spectroEnabled)
		{
			// Each enable starts the spectrogram from a cleared display.
			spectrographyScript.ClearScreen();
		}

		if(!forceDisable)
		{
			PopOnPopOff(spectroEnabled);

			if(spectroEnabled)
			{
				if(!safeLock.safeHasBeenCracked)
				{
					spectroUsed = true;
				}
			}
		}
	  
	}

	public GameObject gyroDisplay;
	public GameObject gyro;
	bool gyroReadoutEnabled = false;
	public void ToggleGyroReadout(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);
		
		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.allowGyroReadout && !forceDisable){return;}
		
		gyroReadoutEnabled = !gyroReadoutEnabled;
		if(forceDisable)
		{
			gyroReadoutEnabled = false;
		}
		gyroDisplay.SetActive(gyroReadoutEnabled);
		gyro.SetActive(gyroReadoutEnabled);
		
		if(!forceDisable)
		{
			PopOnPopOff(gyroReadoutEnabled);

			if(gyroReadoutEnabled)
			{
				if(!safeLock.safeHasBeenCracked)
				{
					gyroUsed = true;
				}
			}
		}
	}

	public GameObject stopwatch;
	bool stopwatchEnabled = false;
	/// <summary>
	/// Gated by the lock being winnable rather than by an allow flag, and no used flag is recorded
	/// for it.
	/// </summary>
	public void ToggleStopwatch(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);
		
		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.winnable && !forceDisable){return;}
		
		stopwatchEnabled = !stopwatchEnabled;
		if(forceDisable)
		{
			stopwatchEnabled = false;
		}
		stopwatch.SetActive(stopwatchEnabled);

		if(!forceDisable)
		{
			PopOnPopOff(stopwatchEnabled);
		}
	}

	public Renderer safeDoor;
	public Renderer safeDoorInner;
	public Material solidDoorMat;
	public Material xrayDoorMat;
	bool xrayEnabled = false;
	public void ToggleXRay(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);
		
		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.allowXray && !forceDisable){return;}

		xrayEnabled = !xrayEnabled;
		if(forceDisable)
		{
			xrayEnabled = false;
		}
		if(xrayEnabled)
		{
			safeDoor.material = xrayDoorMat;
		}
		else
		{
			safeDoor.material = solidDoorMat;
		}
		// The inner door is hidden while X-ray shows through the outer door, and always hidden
		// when the door is removed.
		safeDoorInner.enabled = !xrayEnabled;
		if(safeLock.lockSettings.removeDoor)
		{
			safeDoorInner.enabled = false;
		}

		
		if(!forceDisable)
		{
			PopOnPopOff(xrayEnabled,true);
			if(xrayEnabled)
			{
				if(!safeLock.safeHasBeenCracked)
				{
					xrayUsed = true;
				}
			}
		}
	}


	public GameObject combinationPostit;
	bool combinationEnabled = false;
	public void ToggleCombination(bool forceDisable = false)
	{
		//Focus on the 3d view instead of any UI
		EventSystem.current.SetSelectedGameObject(null);

		if(safeLock.lockSettings == null){return;}
		if(!safeLock.lockSettings.allowCombination && !forceDisable){return;}

		combinationEnabled = !combinationEnabled;
		if(forceDisable)
		{
			combinationEnabled = false;
		}
		combinationPostit.SetActive(combinationEnabled);

		
		if(!forceDisable)
		{
			PopOnPopOff(combinationEnabled);
			// Unlike the other aids, this one marks itself used on every unforced toggle, on or
			// off, whether or not the safe has been cracked.
			combinationUsed = true;
		}
	}

	/// <summary>
	/// True only while DisableAllAids runs, so its forced toggles make no sound.
	/// </summary>
	bool silent;
	public void PopOnPopOff(bool on, bool isXray = false)
	{
		if(silent){return;}
		if(!isXray)
		{
			if(on)
			{
				audioSource.PlayOneShot(popOn);
			}
			else
			{
				audioSource.PlayOneShot(popOff);
			}
		}
		else
		{
			if(on)
			{
				audioSource.PlayOneShot(xrayOn);
			}
			else
			{
				audioSource.PlayOneShot(xrayOff);
			}
		}
	}

	
	
	public UIStuff uistuff;

	public void GoMenu()
	{
		uistuff.GoToTopMenuFromGame();
	}
	
	
}
