/*
 * Loads the assigned Sinput control scheme when this object wakes.
 */
using UnityEngine;

public class TouchControlExample : MonoBehaviour
{
	public SinputSystems.ControlScheme controlScheme;
    void Awake(){
    	Sinput.LoadControlScheme(controlScheme, false);	
    }
}
