using UnityEngine;

/// <summary>
/// Types a text into a label a few characters at a time while the mouth flaps. NGUI markup in
/// brackets (colours, button icons) appears whole, never half typed.
/// </summary>
public class AdvisorTypewriter : MonoBehaviour
{
    [SerializeField] private UILabel                        m_label;
    [SerializeField] private float                          m_charactersPerSecond = 40f;

    /// <summary>
    /// The mouth of whoever speaks; the story sets the current enemy's.
    /// </summary>
    public AdvisorMouth                                     mouth;

    private string                                          m_text = string.Empty;
    private int                                             m_typed;
    private float                                           m_timer;
    private bool                                            m_typing;
    private System.Action                                   m_onFinished;

    /// <summary>
    /// Starts typing text from the beginning; onFinished runs once all of it shows.
    /// </summary>
    public void Type(string text, System.Action onFinished)
    {
        this.m_text = text;
        this.m_typed = 0;
        this.m_timer = 0f;
        this.m_onFinished = onFinished;
        this.m_typing = true;
        this.m_label.text = string.Empty;
    }

    /// <summary>
    /// Stops without finishing; onFinished is not called.
    /// </summary>
    public void Stop()
    {
        this.m_typing = false;
        this.m_onFinished = null;
        this.SetMouthOpen(false);
    }

    void Update()
    {
        if (!this.m_typing)
        {
            return;
        }
        this.m_timer += Time.deltaTime;
        int target = Mathf.Min(this.m_text.Length, (int)(this.m_timer * this.m_charactersPerSecond));
        while (this.m_typed < target)
        {
            int close = this.m_text[this.m_typed] == '[' ? this.m_text.IndexOf(']', this.m_typed) : -1;
            this.m_typed = (close >= 0) ? close + 1 : this.m_typed + 1;
        }
        this.m_label.text = this.m_text.Substring(0, this.m_typed);
        this.SetMouthOpen(this.m_typed % 2 == 1);

        if (this.m_typed >= this.m_text.Length)
        {
            System.Action onFinished = this.m_onFinished;
            this.Stop();
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    private void SetMouthOpen(bool open)
    {
        if (this.mouth != null)
        {
            this.mouth.SetOpen(open);
        }
    }
}
