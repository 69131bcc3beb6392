using UnityEngine;

/// <summary>
/// A speaking character on screen (the advisor, or a story enemy): the character, a speech bubble
/// and the typewriter that fills it. When the text is typed out it tells whoever is talking
/// through it: the story while it shows sentences, otherwise the advisor.
/// </summary>
public class AdvisorVisuals : MonoBehaviour
{
    /// <summary>
    /// None: hidden. Talking: typing. Waiting: shown, text complete or speech hidden.
    /// </summary>
    public enum EState
    {
        None,
        Talking,
        Waiting
    }

    [SerializeField] private GameObject                     m_character;
    [SerializeField] private GameObject                     m_speech;
    [SerializeField] private SoundManager.SFXInfo[]         m_newDialogSoundEffect;

    public AdvisorTypewriter                                typewriter;

    private EState                                          m_state = EState.None;

    public EState State
    {
        get { return this.m_state; }
    }

    void Awake()
    {
        this.m_character.SetActive(false);
        this.m_speech.SetActive(false);
    }

    /// <summary>
    /// Shows the character and types text in its bubble; newDialog (the first sentence of a
    /// dialog) also plays the opening sound.
    /// </summary>
    public void Show(string text, bool newDialog)
    {
        if (newDialog)
        {
            SoundManager.PlayAudioSet(this.m_newDialogSoundEffect, SoundManager.EImportantLevel.Medium);
        }
        this.m_character.SetActive(true);
        this.m_speech.SetActive(true);
        this.m_state = EState.Talking;
        this.typewriter.Type(text, this.OnTypingComplete);
    }

    /// <summary>
    /// Closes the bubble and keeps the character as it is.
    /// </summary>
    public void HideSpeech()
    {
        this.typewriter.Stop();
        this.m_speech.SetActive(false);
        if (this.m_state == EState.Talking)
        {
            this.m_state = EState.Waiting;
        }
    }

    public void Hide()
    {
        this.typewriter.Stop();
        this.m_speech.SetActive(false);
        this.m_character.SetActive(false);
        this.m_state = EState.None;
    }

    private void OnTypingComplete()
    {
        this.m_state = EState.Waiting;
        if (Story.InstanceExists && Story.Instance.State == Story.EState.ShowingSentences)
        {
            Story.Instance.OnDialogComplete();
        }
        else if (Advisor.InstanceExists)
        {
            Advisor.Instance.OnDialogComplete();
        }
    }
}
