/*
 * Shows a modal two-option prompt with a text and optional cancel and confirm callbacks, driven by
 * clicks or controller input. ShowCancelConfirmMenu stores the callbacks and activates the object.
 * OnEnable then hands the current UI camera to this menu and turns off general UI input, and
 * OnDisable gives both back. While active, Update maps horizontal input to an option index and
 * keeps NGUI's selection on the matching button. Each button handler hides the menu before
 * invoking its callback.
 */
using UnityEngine;

public class CancelConfirmMenu : MonoBehaviour
{
    [SerializeField]
    UILabel m_contentLabel;

    [SerializeField]
    GameObject m_confirmButton;
    [SerializeField]
    GameObject m_cancelButton;

    [SerializeField]
    UICamera m_uicamera;

    public delegate void DoCancelOrConfirm();
    /// <summary>
    /// Either callback may be null, and the click handlers skip a null one. A callback stays stored
    /// after use until the next ShowCancelConfirmMenu call replaces it.
    /// </summary>
    DoCancelOrConfirm doCancel;
    DoCancelOrConfirm doConfirm;
    NBInput m_input;
    float m_timer;

    int m_currentOptionIndex;


    // Use this for initialization
    void Awake()
    {
        m_input = GetComponent<NBInput>();
        GenericUIManager.InitUICamera(m_uicamera, true);
    }

    void OnEnable()
    {
        m_timer = 0;
        m_currentOptionIndex = 0;
        UICamera.current = m_uicamera;
        if (UICamera.current != null)
        {
            GenericUIManager.EnableUIInput = false;
        }
    }

    void OnDisable()
    {
        UICamera.current = GenericUIManager.UICameraComponent;
        if (UICamera.current != null)
        {
            GenericUIManager.EnableUIInput = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_timer += Time.deltaTime;
        // Input is ignored until the menu has been enabled for more than 0.1 seconds, because
        // OnEnable resets the timer each time the menu opens.
        if (m_timer > 0.1)
        {
            if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
            {
                OnCancelClicked();
                return;
            }
            else if (m_cancelButton != null)
            {
                if (m_input.GetAxis(NBInputManager.EAxis.leftStickHorizontal) > 0
                    || m_input.GetAxis(NBInputManager.EAxis.dPadHorizontal) > 0)
                {
                    m_currentOptionIndex = 1;
                }
                else if (m_input.GetAxis(NBInputManager.EAxis.leftStickHorizontal) < 0
                    || m_input.GetAxis(NBInputManager.EAxis.dPadHorizontal) < 0)
                {
                    m_currentOptionIndex = 0;
                }
            }
            // Index 0 selects confirm and 1 selects cancel. The reselect runs only when the
            // selection differs, so an unchanged choice is not re-applied every frame.
            switch (m_currentOptionIndex)
            {
                case 0:
                    if (UICamera.selectedObject != m_confirmButton)
                    {
                        UICamera.selectedObject = null;
                        UICamera.currentScheme = UICamera.ControlScheme.Controller;
                        UICamera.selectedObject = m_confirmButton;
                    }
                    break;
                case 1:
                    if (UICamera.selectedObject != m_cancelButton)
                    {
                        UICamera.selectedObject = null;
                        UICamera.currentScheme = UICamera.ControlScheme.Controller;
                        UICamera.selectedObject = m_cancelButton;
                    }
                    break;
            }
        }
    }

    public void ShowCancelConfirmMenu(string content, DoCancelOrConfirm cancel, DoCancelOrConfirm confirm)
    {
        m_contentLabel.text = content;
        this.doCancel = cancel;
        this.doConfirm = confirm;
        gameObject.SetActive(true);
    }

    public void OnCancelClicked()
    {
        m_currentOptionIndex = 1;
        // Deactivating first runs OnDisable before the callback, so the callback already sees the
        // generic UI camera and input restored. It can also reopen the menu through
        // ShowCancelConfirmMenu, whose OnEnable resets the option to confirm.
        gameObject.SetActive(false);
        if (doCancel != null)
        {
            doCancel();
        }
    }
    public void OnConfirmClicked()
    {
        m_currentOptionIndex = 0;
        gameObject.SetActive(false);
        if (doConfirm != null)
        {
            doConfirm();
        }
    }
}
