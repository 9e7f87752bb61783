/*
 * Drives a 3D menu whose items form a chain through itemAbove and itemBelow. Up and Down, with key
 * repeat, move the highlighted flag along that chain. Submit calls Select on the current item.
 * Every frame the camera eases toward the item's camera target and the cursor jumps to it.
 */
using UnityEngine;

public class CustomMenu : MonoBehaviour
{
    public CustomMenuItem currentMenuItem;
    public Transform cam;
    public Transform cursor;

    private void Start() {
        currentMenuItem.highlighted = true;
    }

    void Update()
    {

        if(Sinput.GetButtonDownRepeating("Up")){
			currentMenuItem.highlighted = false;
            currentMenuItem = currentMenuItem.itemAbove;
            currentMenuItem.highlighted = true;
		}
		if(Sinput.GetButtonDownRepeating("Down")){
			currentMenuItem.highlighted = false;
            currentMenuItem = currentMenuItem.itemBelow;
            currentMenuItem.highlighted = true;
		}
        if(Sinput.GetButtonDown("Submit")){
            currentMenuItem.Select();
            Sinput.ResetInputs();
        }

        // Lerp by deltaTime*4 closes about 4·deltaTime of the remaining gap each frame, e.g. 1/15
        // at 60 fps, so the camera slows as it nears the target.
        cam.position = Vector3.Lerp(cam.position, currentMenuItem.camTargetPos.position, Time.deltaTime * 4);        
        cam.rotation = Quaternion.Slerp(cam.rotation, currentMenuItem.camTargetPos.rotation, Time.deltaTime * 4);        
        cursor.position = currentMenuItem.cursorTarget.position;
    }
}
