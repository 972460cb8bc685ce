using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the alpha of imageToFade. FadeOut goes to 1 (opaque); FadeIn goes to 0 and then hides the
/// canvas.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    private static ScreenFader _instance;
    private enum FadeDirection
    {
        FadeOut,
        FadeIn
    }

    private FadeDirection currentFadeDirection = FadeDirection.FadeOut;

    /// <summary>
    /// The fade out listener go.
    /// </summary>
    public GameObject fadeOutListenerGO;

    public Image imageToFade;

    /// <summary>
    /// The (UI) canvas container.
    /// </summary>
    public GameObject canvasContainerGO;

    private float fadeOutDuration = 1;
    private float fadeInDuration = 0.4f;

    /// <summary>
    /// Note when using fade in and fade out set this explicitly to matching right value.
    /// </summary>
    private float fadeDuration = 1;
    private bool fadeDone = true;
    private float targetValue;
    private float currentValue;

    //rate of fade
    private float timer = 0;

    void Start()
    {   
        // Kept across scene loads so a fade can cover the transition.
        DontDestroyOnLoad(gameObject);
    }

    public static ScreenFader instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(ScreenFader)) as ScreenFader;

            return _instance;
        }
    }

    void Update()
    {
        if (!fadeDone)
        {
            //update timer
            timer += Time.deltaTime;
            //step the fade when timer reaches interval
            if (timer > fadeDuration / 20)
            {
                //move current value towards target value
                if (targetValue > currentValue)
                {
                    // Alpha moves 0.055 per step, with one step per fadeDuration/20, and stops on
                    // the target. A 1 s fade out from 0 takes 19 steps, about 0.95 s.
                    currentValue = Mathf.Min(currentValue + 0.055f, targetValue);
                }
                if (targetValue < currentValue)
                {
                    currentValue = Mathf.Max(currentValue - 0.055f, targetValue);
                }
                //reset timer
                timer = 0;
            }
            imageToFade.color = new Color(imageToFade.color.r, imageToFade.color.g, imageToFade.color.b, currentValue);
            // The last step lands on the target; the deadline of fadeDuration plus 1 s is a fallback.
            if (Mathf.Abs(targetValue - currentValue) == 0 || 
                Time.time > fadeStartTime+fadeDuration+1)
            {
                fadeDone = true;
                if (currentFadeDirection == FadeDirection.FadeOut)
                {
                    if (fadeOutListenerGO)
                    {
                        // Only fade-outs notify the listener; fade-ins just hide the canvas.
                        fadeOutListenerGO.SendMessage("OnFadeOutDone");
                    }
                }
                else
                {
                    canvasContainerGO.gameObject.SetActive(false);
                }
            }
        }
    }

    private float fadeStartTime = 100000;
    public void FadeIn()
    {
        fadeDuration = fadeInDuration;
        targetValue = 0;
        fadeDone = false;
        currentFadeDirection = FadeDirection.FadeIn;
        canvasContainerGO.gameObject.SetActive(true);
        fadeStartTime = Time.time;
    }

    public void FadeOut()
    {
        fadeDuration = fadeOutDuration;
        targetValue = 1;
        fadeDone = false;
        currentFadeDirection = FadeDirection.FadeOut;
        canvasContainerGO.gameObject.SetActive(true);
        fadeStartTime = Time.time;
    }

    private void Fade()
    {
        canvasContainerGO.gameObject.SetActive(true);
    }
}
