using UnityEngine;

/// <summary>
/// Darkens the screen behind a dialog, fading in and out over m_fadeDuration seconds.
/// </summary>
public class AdvisorBlackout : MonoBehaviour
{
    [SerializeField] private UIWidget                       m_widget;
    [SerializeField] private float                          m_maxAlpha = 0.6f;
    [SerializeField] private float                          m_fadeDuration = 0.25f;

    /// <summary>
    /// Fade from 0 (clear) to 1 (fully dark), and where it is heading.
    /// </summary>
    private float                                           m_fade;
    private float                                           m_targetFade;

    /// <summary>
    /// Fully faded in.
    /// </summary>
    public bool IsShown
    {
        get { return this.m_fade >= 1f; }
    }

    /// <summary>
    /// Fading in or out.
    /// </summary>
    public bool IsLerping
    {
        get { return this.m_fade != this.m_targetFade; }
    }

    void Awake()
    {
        this.Apply();
    }

    void Update()
    {
        if (this.IsLerping)
        {
            float step = Time.deltaTime / this.m_fadeDuration;
            this.m_fade = Mathf.Clamp(this.m_targetFade, this.m_fade - step, this.m_fade + step);
            this.Apply();
        }
    }

    public void Show()
    {
        this.m_targetFade = 1f;
    }

    public void Hide()
    {
        this.m_targetFade = 0f;
    }

    public void HideImmediate()
    {
        this.m_targetFade = 0f;
        this.m_fade = 0f;
        this.Apply();
    }

    private void Apply()
    {
        this.m_widget.alpha = this.m_fade * this.m_maxAlpha;
    }
}
