using UnityEngine;

/// <summary>
/// Root of the executives' office screen. Its rooms and executives read allowInput and freezed
/// before acting, so one switch blocks the whole office while a tamagotchi panel opens or closes.
/// </summary>
public class ExecutiveUIManager : MonoBehaviour
{
    #region Attributes
    /// <summary>
    /// False while a panel tween runs; rooms and executives ignore selection meanwhile.
    /// </summary>
    [HideInInspector]
    public bool allowInput = true;

    /// <summary>
    /// True while a tamagotchi panel is open or opening; the office stops reacting and the
    /// executives stop animating.
    /// </summary>
    [HideInInspector]
    public bool freezed = false;

    /// <summary>
    /// Index of the executive whose dream bubble is shown, -1 when none is selected.
    /// </summary>
    [HideInInspector]
    public int CurrentSelectedIndex = -1;

    private int m_currentRoomIndex = -1;
    private ExecutiveRoomCollider[] m_rooms;
    #endregion

    #region Unity Methods
    /// <summary>
    /// Back, Start and Select close the pause menu, as on the other pages; not while a tamagotchi
    /// is open or opening, where Back goes back inside it.
    /// </summary>
    void Update()
    {
        if (!freezed && (NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest) ||
            NBInputManager.GetButtonDown(NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) ||
            NBInputManager.GetButtonDown(NBInputManager.EButton.Select, NBInputManager.EInputPriority.P99_Highest)))
        {
            if (MainGameController.Exists)
            {
                MainGameController.ShowPauseMenu(false);
            }
        }
    }
    #endregion

    #region Normal Methods
    /// <summary>
    /// A click on a room moves the office to it: the room left behind is told first, then the
    /// clicked room refreshes its occupants. Ignored while the office is frozen or blocked.
    /// </summary>
    public void OnRoomClicked(int roomIndex)
    {
        if (freezed || !allowInput || roomIndex == m_currentRoomIndex)
        {
            return;
        }

        if (m_rooms == null)
        {
            m_rooms = GetComponentsInChildren<ExecutiveRoomCollider>(true);
        }

        for (int i = 0; i < m_rooms.Length; ++i)
        {
            if (m_rooms[i].roomIndex == m_currentRoomIndex)
            {
                m_rooms[i].LeaveThisRoom();
            }
            else if (m_rooms[i].roomIndex == roomIndex)
            {
                m_rooms[i].MoveToThisRoom();
            }
        }

        m_currentRoomIndex = roomIndex;
    }
    #endregion
}
