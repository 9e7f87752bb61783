using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldDetector : MonoBehaviour 
{
	public Selectable selectOnCancel;


	void Start()
	{

	}
	void Update () 
	{
		// While this field is selected, keeps the menu from treating Cancel as leaving the menu,
		// and moves the selection to selectOnCancel instead.
		if(EventSystem.current.currentSelectedGameObject != null)
		{
			if(EventSystem.current.currentSelectedGameObject == this.gameObject)
			{
				//this is very hacky
				//tell the game not to allow auto cancelling
				//"auto" being defined in UIButton::TryCancel()
				//when an input has detected a cancel input, it will NOT cancel,
				//But instead select the button defined by selectOnCancel.
				UIStuff.activeMenu.framesTillAllowCancel = 2; //because the input will always get called in the same frame that this script, for some reason.
				// Tab also leaves the field the same way as Cancel.
				if(Sinput.GetButtonDown("Cancel") || Input.GetKeyDown(KeyCode.Tab))
				{
					//cancel input, select button that should be selected.
					selectOnCancel.Select();
				}
			}
		}
	}
}
