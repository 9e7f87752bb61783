/*
 * Platform flags computed once, when the class is first used: isIOS, and mobile, which is true on
 * Android or iPhone players.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GlobalStuff
{
	public static bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer;

	private static bool isMobile = IsMobileRuntime();


	public static bool IsMobile()
	{
		return isMobile;
	}

	public static bool IsMobileRuntime()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return true;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return false;
	}
}
