/*
 * Registers each menu in UIStuff.allMenus and reselects its last or first control when opened.
 * While it is UIStuff's active menu, Cancel switches to parentMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGroup : MonoBehaviour
{
    public Selectable firstSelected;
    public Selectable lastSelected;
    public string thisMenu = "";
    public string parentMenu = "top";
    public bool showFPS;
    public int framesTillAllowCancel = 1;

    public void Awake()
    {
        UIStuff.allMenus.Add(this);
    }

    public void OpenMenu()
    {
        // Cancel is ignored until two updates have passed while this menu is active.
        framesTillAllowCancel = 2;
        if(lastSelected == null){
            firstSelected.Select();
        }
        else{
            lastSelected.Select();
        }
    }

    public void Update()
    {
        if(UIStuff.activeMenu != this){
            return;
        }
        if(framesTillAllowCancel > 0){
            framesTillAllowCancel -= 1;
        }
        if(Sinput.GetButtonDown("Cancel") && framesTillAllowCancel <= 0){
            UIStuff.instance.ChangeUI(parentMenu);
        }
    }
}
