/*
 * One selectable room on the executives screen, holding either executives or managers. UpdateRoom
 * decides which occupants are visible, using ExecutiveManager levels or the BusinessmanManager
 * manager count. It shows the outside-window view only when the room is empty. Selecting the room
 * refreshes it, clicks are passed to the shared ExecutiveUIManager with this room's index, and the
 * direction fields link neighbouring rooms.
 */
using UnityEngine;

public class ExecutiveRoomCollider : MonoBehaviour
{
    /// <summary>
    /// Pairs an executive type with the collider that displays that executive.
    /// </summary>
    [System.Serializable]
    public struct ExecutiveUI
    {
        public BusinessmanManager.EBusinessmanType executiveType;
        public ExecutiveCollider root;
    }

    /// <summary>
    /// Subtracting this from a manager room's index gives its position in the sequence of manager
    /// rooms.
    /// </summary>
    private const int ManagerRoomIndexStart = 6; // manager rooms start from index 6

    [Header("Room")]
    [SerializeField]
    private int m_roomIndex;
    [SerializeField]
    private ExecutiveUIManager m_executiveUI;
    [SerializeField]
    private GameObject m_outsideWindowRoot;
    [SerializeField]
    private GameObject ArrowRoot;

    [Header("Room Navigation")]
    public ExecutiveRoomCollider leftRoom;
    public ExecutiveRoomCollider rightRoom;
    public ExecutiveRoomCollider upRoom;
    public ExecutiveRoomCollider downRoom;

    public ExecutiveUI[] executives;
    public GameObject[] managers;

    [Header("Executives Or Manager")]
    public bool IsExecutiveRoom = true;

    public int roomIndex { get { return m_roomIndex; } }

    private void Awake()
    {
        // Every occupant starts hidden, and UpdateRoom then shows only those that should be
        // present.
        if(IsExecutiveRoom)
        {
            for (int i = 0; i < executives.Length; ++i)
                executives[i].root.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < managers.Length; ++i)
                managers[i].gameObject.SetActive(false);
        }

        UpdateRoom();
        ArrowRoot.SetActive(false);
    }

    public void UpdateRoom()
    {
        bool isOutsideWindowActive = false;

        if(IsExecutiveRoom)
        {
            var executiveInfomations = ExecutiveManager.GetExecutiveInfomations();

            for(int i = 0; i < executives.Length; ++i)
            {
                // An executive becomes visible once its level is above zero. Visible executives
                // also refresh their tamagotchi alerts.
                if (executiveInfomations[ExecutiveManager.ExecutiveTypeToIndex(executives[i].executiveType)].currentLevel > 0)
                {
                    if (!executives[i].root.gameObject.activeSelf)
                        executives[i].root.gameObject.SetActive(true);

                    executives[i].root.CheckStat();
                    isOutsideWindowActive = true;
                }
                else
                {
                    executives[i].root.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            int ManagerIndexInRoom = m_roomIndex - ManagerRoomIndexStart;

            for(int i = 0; i < managers.Length; ++i)
            {
                // Managers fill rooms in order. Example: room index 7 with 4 slots and 6 managers
                // gives room position 1, and 6 - 1*4 = 2, so slots 0 and 1 are shown and slots 2
                // and 3 are hidden.
                if (i < BusinessmanManager.NumOfManagers - ManagerIndexInRoom * managers.Length)
                {
                    if (!managers[i].activeSelf)
                        managers[i].SetActive(true);

                    isOutsideWindowActive = true;
                }
                else
                {
                    if (managers[i].activeSelf)
                        managers[i].SetActive(false);
                }
            }
        }

        // The window view is shown only when no occupant in this room is visible.
        if (isOutsideWindowActive)
        {
            m_outsideWindowRoot.SetActive(false);
        }
        else
        {
            m_outsideWindowRoot.SetActive(true);
        }
    }

    private void OnSelect(bool isSelected)
    {
        // Selection is ignored while the screen is frozen or input is locked.
        if (m_executiveUI.freezed || !m_executiveUI.allowInput)
            return;

        if (isSelected)
        {
            UpdateRoom();
        }
    }

    private void OnClick()
    {
        m_executiveUI.OnRoomClicked(m_roomIndex);
    }

    public void LeaveThisRoom()
    {
        if (m_executiveUI.freezed || !m_executiveUI.allowInput)
            return;

        OnSelect(false);
    }

    public void MoveToThisRoom()
    {
        if (m_executiveUI.freezed || !m_executiveUI.allowInput)
            return;

        OnSelect(true);
    }

    public void ForceDisableWindow()
    {
        m_outsideWindowRoot.SetActive(false);
    }

}
