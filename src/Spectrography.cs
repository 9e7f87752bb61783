using UnityEngine;

/// <summary>
/// AudioListener.GetSpectrumData reads the global listener; the requirement keeps one in the scene
/// with this component.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class Spectrography : MonoBehaviour
{
    Texture2D spectrogram;
    
    //colors
    Color[] colors;
    public Gradient colorTemp;

    //to pseudo logarithm
    public AnimationCurve freqAmplification;

    /// <summary>
    /// 256 spectrum bins; GetSpectrumData needs a power-of-two length, and texture height and
    /// colors must match it.
    /// </summary>
    private float[] spectrum = new float[256];
    private float[] spectrumSum = new float[256];

    //texture update
    private float nextFrame;
    private float targetFrameTime = 1f/120f;
    private float gameFramesSinceLastDraw;

    private float sample;

    public Renderer graphScreen;

    private bool initialised;
    private bool blankscreen;
    void Start()
    { 
        Init();
    }

    /// <summary>
    /// Guarded so ClearScreen can call it before Start has run.
    /// </summary>
    void Init()
    {
        if (initialised) return;

        //setup texture stuff

        //512x256 is the size of spectrum data, and donno, seems ok
        spectrogram = new Texture2D(512, 256, TextureFormat.ARGB32, false);
        spectrogram.filterMode = FilterMode.Point;

        colors = new Color[256];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Color(0, 0, 0, 0);
        }

        //Plug in the material
        graphScreen.material.SetTexture("_EmissionMap", spectrogram);

        for (int i = 0; i < spectrumSum.Length; i++)
        {
            spectrumSum[i] = 0;
        }

        initialised = true;

        ClearScreen();
    }

    public void ClearScreen()
    {

        // Skips rewriting the 512 columns when nothing was drawn since the last clear.
        if (blankscreen) return; //already blanked

        if (!initialised) Init();

        //clear texture
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Color(0, 0, 0, 0);
        }
        for (int x = 0; x < spectrogram.width; x++)
        {
            spectrogram.SetPixels(x, 0, 1, 256, colors, 0);
        }
        spectrogram.Apply();

        blankscreen = true;
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.P))
        {
            //This renders subsequent WaveLines into texture space as plain textures instead, for debugging purposes.
            graphScreen.material.mainTexture = spectrogram;
            graphScreen.material.SetTexture("_DetailAlbedoMap", spectrogram);
            graphScreen.material.mainTexture = null;
        }

        //grab spectrum data
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);
        //Count how many render frames have passed. And collect spectrum data.
        gameFramesSinceLastDraw += 1;
        for (int i = 0; i < spectrumSum.Length; i++)
        {
            spectrumSum[i] += spectrum[i];
        }

        //progress scroll
        nextFrame -= Time.deltaTime;
        //lower quality than refresh rate? draw texture every draw and average buffer
        while (nextFrame < 0)
        {
            for (int i = 0; i < spectrumSum.Length; i++)
            {
                //add average of spectrum data for unseen frames
                if (gameFramesSinceLastDraw > 1) spectrum[i] = spectrumSum[i] / gameFramesSinceLastDraw;
                spectrumSum[i] = 0;
            }
            nextFrame += targetFrameTime;
            ScrollAndAddLine();
            gameFramesSinceLastDraw = 0;
        }
    }

    void ScrollAndAddLine()
    {
        for (int i = 0; i < spectrum.Length; i++)
        {
            // Example: a bin of 0.001 becomes 0.5 before noise, then doubles toward 1 as listener
            // volume nears 0.
            sample = spectrum[i] * 500; //sensetivity for low spectrum values

            sample = sample * (1 + (1 - AudioListener.volume)); //so it doesnt die at really low volume

            // Bin 0 divides by zero, giving infinity that the clamp turns to 1, so the lowest row
            // is always fully lit; higher bins get shrinking noise, e.g. bin 10 adds at most 2/3.
            sample = sample + (Random.Range(0f,2f) / (i*0.3f)); //noise
            sample = sample + (Random.Range(0f, 0.05f)); //noise

            sample = Mathf.Clamp(sample, 0, 1);
            colors[i] = colorTemp.Evaluate(freqAmplification.Evaluate(sample));
        }
        

        //scroll  x    y  w    h____________________vv buffer texture
        spectrogram.SetPixels(1, 0, 511, 256, spectrogram.GetPixels(0, 0, 511, 256), 0);
        //assign line colors to start
        spectrogram.SetPixels(0, 0, 1, 256, colors, 0);

        //bring to life!
        spectrogram.Apply();

        blankscreen = false;
    }
}
