/*
 * Fades by scaling this object: a fade-out grows it from zero to maxSize, a fade-in shrinks it
 * back, and Update advances whichever state a Begin method set. A cycle runs a fade-out then a
 * fade-in, calling the max callback at full size and the min callback at zero. Plain fades use
 * fadeInSeconds and fadeOutSeconds, which only BegineFadeCycle sets, so they last 1 second until a
 * cycle has run.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour
{
    public delegate void ScreenFadeCallback();

    private ScreenFadeCallback onMaxFadeCallbacks;
    private ScreenFadeCallback onMinFadeCallbacks;
    /// <summary>
    /// Seconds elapsed in the current fade. The Begin methods do not reset it, so a fade started
    /// while another is running continues from the time already elapsed.
    /// </summary>
    private float currentFadeAmount = 0.0f;
    private FadeState currentState = FadeState.NONE;
    private UITexture texture = null;

    /// <summary>
    /// NONE and DONE are idle states; Update does nothing in either.
    /// </summary>
    private enum FadeState { NONE, DONE, FADEIN, FADEOUT, FADECYCLEIN, FADECYCLEOUT };
    [SerializeField]
    private float   fadeOutTimeSeconds = 1.0f;
    [SerializeField]
    private float   fadeInTimeSeconds = 1.0f;
    [SerializeField]
    private float   maxSize = 5000.0f;
    private float   fadeInSeconds = 1.0f;
    private float   fadeOutSeconds = 1.0f;

    // Use this for initialization
    void Start()
    {
        texture = GetComponent<UITexture>();
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentState)
        {
            case FadeState.FADEIN:
                DoFadeIn(FadeState.DONE);
                break;
            case FadeState.FADECYCLEIN:
                DoFadeIn(FadeState.DONE);
                break;
            case FadeState.FADEOUT:
                DoFadeOut(FadeState.DONE);
                break;
            case FadeState.FADECYCLEOUT:
                // Finishing the outward half switches straight to FADECYCLEIN, so the inward half
                // starts on the next frame.
                DoFadeOut(FadeState.FADECYCLEIN);
                break;
        }
    }

    private void DoFadeIn(FadeState onFinish)
    {
        currentFadeAmount += Time.deltaTime;
        float time = currentFadeAmount;
        if (currentFadeAmount >= fadeInSeconds)
        {
            time = fadeInSeconds;
            // Reset and finish before the callback runs so a new fade started from inside the
            // callback begins at zero and keeps its state.
            currentFadeAmount = 0.0f;
            currentState = onFinish;
            if (onMinFadeCallbacks != null)
                onMinFadeCallbacks();
        }
        // Clamping time to the duration makes the final frame land exactly at scale 0, even when
        // deltaTime overshoots.
        float normalized = time / fadeInSeconds;
        transform.localScale = Vector3.one * maxSize * (1.0f - normalized);
    }

    private void DoFadeOut(FadeState onFinish)
    {
        currentFadeAmount += Time.deltaTime;
        float time = currentFadeAmount;
        if (currentFadeAmount >= fadeOutSeconds)
        {
            time = fadeOutSeconds;
            currentFadeAmount = 0.0f;
            currentState = onFinish;
            if (onMaxFadeCallbacks != null)
                onMaxFadeCallbacks();
        }
        float normalized = time / fadeOutSeconds;
        // For example, 0.5 s into a 1 s fade-out with maxSize 5000 gives a scale of 2500.
        transform.localScale = Vector3.one * maxSize * normalized;
    }

    /// <summary>
    /// Only the state and the min callback change; the duration stays whatever was last set.
    /// </summary>
    public void BeginFadeIn(ScreenFadeCallback doneCallback)
    {
        currentState = FadeState.FADEIN;
        onMinFadeCallbacks = doneCallback;

    }

    public void BeginFadeOut(ScreenFadeCallback doneCallback)
    {
        currentState = FadeState.FADEOUT;
        onMaxFadeCallbacks = doneCallback;
    }

    public void BegineFadeCycle(ScreenFadeCallback maxCallback, ScreenFadeCallback minCallback)
    {
        currentState = FadeState.FADECYCLEOUT;
        onMaxFadeCallbacks = maxCallback;
        onMinFadeCallbacks = minCallback;
        // This overload takes the serialized times, and they stay in effect for later plain fades
        // too.
        fadeOutSeconds = fadeOutTimeSeconds;
        fadeInSeconds = fadeInTimeSeconds;
    }
    public void BegineFadeCycle(ScreenFadeCallback maxCallback, float outTime,float inTime, ScreenFadeCallback minCallback)
    {
        currentState = FadeState.FADECYCLEOUT;
        onMaxFadeCallbacks = maxCallback;
        onMinFadeCallbacks = minCallback;
        fadeOutSeconds = outTime;
        fadeInSeconds = inTime;
    }
}
