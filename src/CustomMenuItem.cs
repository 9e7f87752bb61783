using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One item of a CustomMenu: its neighbours, where the camera and cursor go, and its action.
/// </summary>
public class CustomMenuItem : MonoBehaviour
{
    [HideInInspector] public bool highlighted;
    public CustomMenuItem itemAbove;
    public CustomMenuItem itemBelow;
    public Transform camTargetPos;
    public Transform cursorTarget;
    public GameObject highlight;
    public UnityEvent onSelect = new UnityEvent();

    void Update()
    {
        if (highlight != null)
        {
            highlight.SetActive(highlighted);
        }
    }

    public void Select()
    {
        onSelect.Invoke();
    }
}
