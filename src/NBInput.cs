using UnityEngine;

/// <summary>
/// An input listener with a priority. While enabled it is registered with NBInputManager, which
/// blocks every query made below the highest registered priority; its queries are answered at its
/// own priority, so a menu or dialog above it silences it.
/// </summary>
public class NBInput : MonoBehaviour
{
    [SerializeField]
    public NBInputManager.EInputPriority inputPriority = NBInputManager.EInputPriority.P00_None;

    #region Monobehaviours
    private void OnEnable()
    {
        NBInputManager.RegisterInput(this);
    }

    private void OnDisable()
    {
        NBInputManager.UnregisterInput(this);
    }
    #endregion

    #region Normal Methods
    public bool GetButton(NBInputManager.EButton button)
    {
        return NBInputManager.GetButton(button, inputPriority);
    }

    public bool GetButtonDown(NBInputManager.EButton button)
    {
        return NBInputManager.GetButtonDown(button, inputPriority);
    }

    public float GetAxis(NBInputManager.EAxis axis)
    {
        return NBInputManager.GetAxis(axis, inputPriority);
    }

    public float GetAxisRaw(NBInputManager.EAxis axis)
    {
        return NBInputManager.GetAxisRaw(axis, inputPriority);
    }
    #endregion
}
