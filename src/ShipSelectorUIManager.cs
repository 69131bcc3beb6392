/*
 * Runs the ship-visual selection screen. It keeps a highlighted index, keeps controller focus on
 * that button, and equips the highlighted visual when FaceButtonDown is pressed and its solar
 * system is unlocked. Each equip marks that index in PlayerShipVisual.m_shipEquiped and sets the
 * tried-every-ship stat once all entries are true. On enable, if no solar system past index 0 is
 * unlocked, it makes the parent MultiUI skip the page. Reset, hooked to the pause menu's reset
 * callback, goes back to index 0 and equips it.
 */
using UnityEngine;

public class ShipSelectorUIManager : MonoBehaviour 
{
    [SerializeField]
    public NBInput input;

    [SerializeField]
    ShipSelectorButton[] m_shipVisualButtons;

    /// <summary>
    /// One index serves both the button array and SolarSystemManager, so button i stands for solar
    /// system i.
    /// </summary>
    int m_currentSelectedIndex;
	MultiUI m_multiUI;

	void Awake () 
	{
		for (int i = 0; i < m_shipVisualButtons.Length; i++)
        {
            m_shipVisualButtons[i].InitButton(i);
        }


		m_multiUI = this.transform.GetComponentInParent<MultiUI>();
		GenericUIManager.pauseMenuMultiUI.resetCallback += Reset;
    }
    void OnEnable()
    {
		bool unlockable = false;
		// Starts at 1, so only systems past the first make the page worth showing.
		for (int i = 1; i < SolarSystemManager.GetAllSolarSystems().Count; i++) 
		{
			
			if(SolarSystemManager.GetSolarSystemByIndex(i).Unlocked){
				unlockable = true;
			}
		}
	
		if(!unlockable)
		{
			// Cuts in the direction the MultiUI is moving; returning here skips the button refresh
			// and the music trigger.
			if(m_multiUI.getDir() ==MultiUI.direction.left)
				m_multiUI.cutLeft();
			if(m_multiUI.getDir() ==MultiUI.direction.right)
				m_multiUI.cutRight();
			return;
		}
		
		
		
		
        for (int i = 0; i < m_shipVisualButtons.Length; i++)
        {
            // The highlighted button and the equipped button can differ, so each flag is tested on
            // its own.
            m_shipVisualButtons[i].UpdateButton(i == m_currentSelectedIndex, i == PlayerShipVisual.VisualIndex);
        }
        
        // UI music is not triggered while the game is loading.
        if (MainGameController.State != MainGameController.EState.Loading)
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);

    }

    void OnDisable()
    {
        MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);
    }
	
	// Update is called once per frame
	void Update () 
	{
		// Any of the three back buttons closes the pause menu, provided a MainGameController
		// exists.
		if(input.GetButtonDown(NBInputManager.EButton.FaceButtonRight) || input.GetButtonDown(NBInputManager.EButton.Start) || input.GetButtonDown(NBInputManager.EButton.Select))
        {
            if (MainGameController.Exists)
            {
                MainGameController.ShowPauseMenu(false);
            }
        }
        if (input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
        {
            EquipShip();
        }

        // Focus is pulled back to the highlighted button every frame unless the cancel-confirm
        // dialog is open.
        if ((UICamera.selectedObject != m_shipVisualButtons[m_currentSelectedIndex].gameObject) && !GenericUIManager.CancelConfirmShown)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.selectedObject = m_shipVisualButtons[m_currentSelectedIndex].gameObject;
        }
	}

    public void EquipShip()
    {
        // A visual whose solar system is locked is not equipped, and nothing is shown.
        if (SolarSystemManager.GetSolarSystemByIndex(m_currentSelectedIndex).Unlocked)
        {
            PlayerShipVisual.VisualIndex = m_currentSelectedIndex;

            for (int i = 0; i < m_shipVisualButtons.Length; i++)
            {
                m_shipVisualButtons[i].UpdateButton(i == m_currentSelectedIndex, i == PlayerShipVisual.VisualIndex);
            }

			PlayerShipVisual.m_shipEquiped[m_currentSelectedIndex]=true;
			bool allShipsEquiped =true;
			// Checks every entry again on each equip, so the stat is set on every equip once all
			// entries are true.
			for(int i=0;i < PlayerShipVisual.m_shipEquiped.Count;i++){
			 if(!PlayerShipVisual.m_shipEquiped[i]){
					allShipsEquiped =false;
					break;
				}
			}
			if(allShipsEquiped){
				StatisticManager.SetStat(StatisticManager.StatType.STAT_TriedEveryShip,1);
			}

        }
    }

    public void OnSelectVisual(int index)
    {
        // Choosing the index that is already highlighted changes nothing.
        if (m_currentSelectedIndex != index)
        {
            m_currentSelectedIndex = index;

            for (int i = 0; i < m_shipVisualButtons.Length; i++)
            {
                m_shipVisualButtons[i].UpdateButton(i == m_currentSelectedIndex, i == PlayerShipVisual.VisualIndex);
            }
        }
    }
    
    public void Reset()
    {
        OnSelectVisual(0);
        EquipShip();
    }
}
