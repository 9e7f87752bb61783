using UnityEngine;

/// <summary>
/// Applies the render scale setting to the rendering every frame.
/// </summary>
public class DownResify : MonoBehaviour
{
    static DownResify _instance;

    public static DownResify instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DownResify>();
            }
            return _instance;
        }
    }

    public float fixedScale = 1;

    void Update()
    {
        ScalableBufferManager.ResizeBuffers(fixedScale, fixedScale);
    }
}
