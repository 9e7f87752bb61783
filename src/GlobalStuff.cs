using UnityEngine;
using UnityEngine.EventSystems;

public class GlobalStuff
{
	public static bool isIOS;

	/// <summary>
	/// Not set in this class, so IsMobile returns false until another class assigns it;
	/// IsMobileRuntime checks the platform directly instead.
	/// </summary>
	private static bool isMobile;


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
