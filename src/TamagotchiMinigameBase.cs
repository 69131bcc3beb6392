/*
 * A shared base for the minigames, built as a three-state machine (FrontEnd, GamePlay, GameOver)
 * that Update drives. Each state change switches the matching UI root, and entering GameOver saves
 * the score as this minigame's high score. Subclasses override GamePlayUpdate for per-frame play
 * and Reset to set up a new round. They report progress through Score, State and the food, drink
 * and entertainment collectors, which also feed a shared item stock and statistics.
 * IsPressAvailable is shared with subclasses so each press acts once: handlers clear it, and the
 * end of Update sets it again only when the vertical axes and both face buttons are released.
 */
using UnityEngine;
using UnityEngine.UI;

public class TamagotchiMinigameBase : MonoBehaviour {
    #region Public Enums

    /// <summary>
    /// The flow of play: FrontEnd waits for a start press, GamePlay runs the game, and GameOver
    /// shows the result until a press returns to FrontEnd.
    /// </summary>
    public enum EState {
        FrontEnd,
        GamePlay,
        GameOver,
    }

    #endregion

    #region Public Variables
	
	/// <summary>
	/// Picks which high-score statistic the GameOver branch of the State setter reads and writes.
	/// Each instance sets it through m_minigameType in the inspector.
	/// </summary>
	public enum MinigameType
	{
        HigherLower,
        FlyGuy,
        WellFall,
        CaveChopper,
        VostokMicro,
        KartRace,
        TapeWorm,
        BalloonShot,
        NightDrive,
        AquaticAttack,
        ZombieAttack,
        Jetset,
        WoodGuy,
        SpaceLaser,
	}
	
	[SerializeField]
	private MinigameType m_minigameType;
	
	/// <summary>
	/// The State setter turns on exactly one of these three roots for each state.
	/// </summary>
	[Header("Start GameOver Score")]
	[SerializeField]
	protected GameObject m_startRoot;
	[SerializeField]
	protected GameObject m_gamePlayRoot;
	[SerializeField]
	protected GameObject m_gameOverRoot;
	/// <summary>
	/// Every label here shows the score. The array is looped over without a null check, so it has
	/// to be assigned, though it may be empty.
	/// </summary>
	[SerializeField]
	protected UILabel[] m_scoreLabel;
	/// <summary>
	/// Both high-score labels are optional (null-checked) and are shown only in GameOver.
	/// </summary>
	[SerializeField]
	protected UILabel m_highScoreLabel;
	[SerializeField]
	protected UILabel m_highScoreLabelVal;
	
	/// <summary>
	/// Optional per-game supply counters, written by Reset and by the collectors.
	/// </summary>
	[SerializeField]
	protected UILabel m_foodLabel;
	[SerializeField]
	protected UILabel m_drinkLabel;
	[SerializeField]
	protected UILabel m_entertainmentLabel;
	
    #endregion

    #region Private Variables
	
	/// <summary>
	/// Starts at -1 so that the first assignment of 0 counts as a change and writes the score
	/// labels, because the setter skips unchanged values.
	/// </summary>
	private float m_Score = -1;
	/// <summary>
	/// Assign State rather than this field when the UI switching and high-score saving should
	/// happen.
	/// </summary>
	protected EState m_State;
	/// <summary>
	/// Read from this GameObject in Awake, and it is assigned nowhere else. All input reads go
	/// through it.
	/// </summary>
	protected NBInput m_input;
	
	/// <summary>
	/// Supplies collected in the current game. OnEnable and Reset set them back to zero.
	/// </summary>
	protected int m_foodCount;
	protected int m_drinkCount;
	protected int m_entertainmentCount;
	
    #endregion

    #region Public Properties

    /// <summary>
    /// The setter rewrites every score label only when the value differs from the stored one. A
    /// score of 3 shows as "3".
    /// </summary>
    public float Score {
        get { return m_Score; }
        set {
            if ( m_Score != value ) {
                m_Score = value;

                for ( int i = 0; i < m_scoreLabel.Length; i++ ) {
                    m_scoreLabel[i].text = value.ToString();
                }
            }
        }
    }

    /// <summary>
    /// The setter has no same-value check. Assigning any state, even the current one, reruns its UI
    /// switching, and assigning GameOver again repeats the high-score update.
    /// </summary>
    public EState State {
        get
        {
            return m_State;
        }

        set
        {
            m_State = value;
            switch ( m_State ) {
                case EState.FrontEnd:
                    m_startRoot.SetActive( true );
                    m_gamePlayRoot.SetActive( false );
                    m_gameOverRoot.SetActive( false );
                    // The high-score labels stay hidden outside GameOver.
                    if ( m_highScoreLabel != null )
                        m_highScoreLabel.gameObject.SetActive( false );
                    if( m_highScoreLabelVal != null )
                        m_highScoreLabelVal.gameObject.SetActive(false);
                    break;
                case EState.GamePlay:
                    m_startRoot.SetActive( false );
                    m_gamePlayRoot.SetActive( true );
                    m_gameOverRoot.SetActive( false );
                    if ( m_highScoreLabel != null )
                        m_highScoreLabel.gameObject.SetActive(false);
                    if (m_highScoreLabelVal != null)
                        m_highScoreLabelVal.gameObject.SetActive(false);
                    break;
                case EState.GameOver:
                    if ( m_highScoreLabel != null )
                        m_highScoreLabel.gameObject.SetActive(true);
                    if (m_highScoreLabelVal != null)
                        m_highScoreLabelVal.gameObject.SetActive(true);
					
					// Every case follows one pattern with its own statistic. If the stored high
					// score is at most Score, Score is stored, and a stored value of 0 first adds
					// one to the minigames-played count. The label then shows the stored value.
					switch(m_minigameType)
					{
                        case MinigameType.HigherLower:
						{
                            // Example: stored 0 and a Score of 5 add one play and store 5. A later
                            // 3 changes nothing. A later 5 passes the less-than-or-equal test and
                            // stores 5 again without counting a play.
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_HigherLower) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_HigherLower) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_HigherLower, this.Score);
                            }
							
							// The label shows the stored best, so a lower score still displays the
							// earlier high score.
							if (m_highScoreLabelVal != null)
								m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_HigherLower).ToString();
						}
						break;
						
                        // Same pattern as HigherLower, keyed on the FlyGuy statistic.
                        case MinigameType.FlyGuy:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_FlyGuy) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_FlyGuy) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_FlyGuy, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_FlyGuy).ToString();
                        }
                        break;

                        case MinigameType.WellFall:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_WellFall) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_WellFall) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_WellFall, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_WellFall).ToString();
                        }
                        break;
                        case MinigameType.CaveChopper:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_CaveChopper) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_CaveChopper) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_CaveChopper, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_CaveChopper).ToString();
                        }
                        break;

                        case MinigameType.VostokMicro:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_VostokMicro) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_VostokMicro) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_VostokMicro, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_VostokMicro).ToString();
                        }
                        break;

                        case MinigameType.KartRace:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_KartRace) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_KartRace) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_KartRace, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_KartRace).ToString();
                        }
                        break;

                        case MinigameType.TapeWorm:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_TapeWorm) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_TapeWorm) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_TapeWorm, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_TapeWorm).ToString();
                        }
                        break;
                        
                        case MinigameType.BalloonShot:
						{
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_BalloonShot) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_BalloonShot) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_BalloonShot, this.Score);
                            }
							
							if (m_highScoreLabelVal != null)
								m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_BalloonShot).ToString();
						}
						break;

                        case MinigameType.NightDrive:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_NightDrive) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_NightDrive) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_NightDrive, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_NightDrive).ToString();
                        }
                        break;

                        case MinigameType.AquaticAttack:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_AquaticAttack) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_AquaticAttack) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_AquaticAttack, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_AquaticAttack).ToString();
                        }
                        break;

                        case MinigameType.ZombieAttack:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_ZombieAttack) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_ZombieAttack) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_ZombieAttack, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_ZombieAttack).ToString();
                        }
                        break;

                        case MinigameType.Jetset:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Jetset) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Jetset) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Jetset, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Jetset).ToString();
                        }
                        break;

                        case MinigameType.WoodGuy:
                        {
                            // WoodGuy reads and writes the statistic spelled
                            // STAT_Minigame_HighScore_Woodguy.
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Woodguy) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Woodguy) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Woodguy, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_Woodguy).ToString();
                        }
                        break;

                        case MinigameType.SpaceLaser:
                        {
                            if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_SpaceLaser) <= this.Score)
                            {
                                if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_SpaceLaser) == 0)
                                {
                                    // cleared for the first time
                                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Minigame_NumOfMinigamePlayed, 1);
                                }
                                StatisticManager.SetStat(StatisticManager.StatType.STAT_Minigame_HighScore_SpaceLaser, this.Score);
                            }

                            if (m_highScoreLabelVal != null)
                                m_highScoreLabelVal.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_SpaceLaser).ToString();
                        }
                        break;
					}

                    // Only the game-over root stays visible.
                    m_startRoot.SetActive( false );
                    m_gamePlayRoot.SetActive( false );
                    m_gameOverRoot.SetActive( true );
                    break;
            }
        }
    }
	
    #endregion
	
    #region MonoBehaviour Functions
	
	/// <summary>
	/// Fetches the input component and enters FrontEnd. Overrides have to call this, as
	/// TamagotchiHigherLowerManager does, or m_input stays null.
	/// </summary>
	protected virtual void Awake() {
        m_input = GetComponent<NBInput>();
        State = EState.FrontEnd;
    }
	
	/// <summary>
	/// Unity calls Awake before the first OnEnable, so State is already FrontEnd then and no Reset
	/// happens. When the object is enabled again during play or at GameOver, the round is reset and
	/// FrontEnd is shown. Score and counts are zeroed every time, but the supply labels are
	/// refreshed only by Reset.
	/// </summary>
	protected virtual void OnEnable() {
        Score = 0;
		
		m_foodCount = 0;
		m_drinkCount = 0;
		m_entertainmentCount = 0;
		
        if ( State != EState.FrontEnd ) {
            Reset();
            State = EState.FrontEnd;
        }
		
		// Restarts the short input lock that Update applies after each enable.
		inputBlockTime = 0f;
    }

    /// <summary>
    /// For the first 0.1 seconds after each enable nothing here runs, including the re-arm at the
    /// end. After that it dispatches on State, and every transition clears IsPressAvailable so the
    /// triggering press is used up.
    /// </summary>
    private void Update() {
		inputBlockTime += Time.deltaTime;
		
		if ( inputBlockTime < 0.1f )
			return;
		
        switch ( State ) {
            case EState.FrontEnd:
                if ( this.IsPressAvailable && m_input.GetButtonDown( NBInputManager.EButton.FaceButtonDown ) ) {
                    this.IsPressAvailable = false;
                    // The face-down button starts play.
                    State = EState.GamePlay;
					PlayBeep(TamagotchiBeepType.Other);
                }
                break;
            case EState.GamePlay:
                // Subclass play logic runs before the quit check. If it has already cleared
                // IsPressAvailable this frame, the right face button cannot also end the game in
                // the same frame.
                GamePlayUpdate();

                // The right face button quits play straight to GameOver, which still records the
                // score.
                if ( this.IsPressAvailable && m_input.GetButtonDown( NBInputManager.EButton.FaceButtonRight ) ) {
                    this.IsPressAvailable = false;
                    State = EState.GameOver;
					PlayBeep(TamagotchiBeepType.Other);
                }
                break;
            case EState.GameOver:
                if( this.IsPressAvailable )
                {
                    // Either face button leaves GameOver. Reset sets up the new round before
                    // FrontEnd is shown.
                    if ( m_input.GetButtonDown( NBInputManager.EButton.FaceButtonDown ) || m_input.GetButtonDown( NBInputManager.EButton.FaceButtonRight ) ) {
                        this.IsPressAvailable = false;
                        Reset();
                        State = EState.FrontEnd;
						PlayBeep(TamagotchiBeepType.Other);
                    }
                }
                
                break;
        }
		
		// Sets IsPressAvailable again once both vertical axes are at rest and neither face button
		// is held. TamagotchiHigherLowerManager runs the same test in its own input step.
		if ( m_input.GetAxis(NBInputManager.EAxis.dPadVertical) == 0.0f && 
				m_input.GetAxis(NBInputManager.EAxis.leftStickVertical) == 0.0f && 
				!m_input.GetButton(NBInputManager.EButton.FaceButtonDown) &&
				!m_input.GetButton(NBInputManager.EButton.FaceButtonRight))
		{
			this.IsPressAvailable = true;
		}
    }

    /// <summary>
    /// An empty hook that runs each frame during GamePlay. Subclasses put their play logic here.
    /// </summary>
    protected virtual void GamePlayUpdate() {
    }
	
    #endregion

    #region Public Functions
	
    /// <summary>
    /// Zeroes Score and the supply counts and writes 0 to whichever supply labels exist. Subclass
    /// overrides set up their round and call this.
    /// </summary>
    protected virtual void Reset() {
		Score = 0;
        
		m_foodCount = 0;
		m_drinkCount = 0;
		m_entertainmentCount = 0;
		
		if ( m_foodLabel != null )
			m_foodLabel.text = m_foodCount.ToString();
			
		if ( m_drinkLabel != null )
			m_drinkLabel.text = m_drinkCount.ToString();
			
		if ( m_entertainmentLabel != null )
			m_entertainmentLabel.text = m_entertainmentCount.ToString();
    }
	
	/// <summary>
	/// Adds score through the Score setter, so the score labels update.
	/// </summary>
	public virtual void EnemyHitByBullet( GameObject bullet, GameObject enemy, float score ) {
        Score += score;
    }
	
    /// <summary>
    /// Ends the game through the State setter, which also saves the high score.
    /// </summary>
    public virtual void EnemyHitPlayer(GameObject enemy) {
        State = EState.GameOver;
    }
	
    public virtual void ItemCollected(GameObject item, float score) {

        Score += score;
    }
	
	/// <summary>
	/// Counts one food for this game and shows it if the label exists. It then adds one to slot 0
	/// of ExecutiveManager.ItemQuantity, raises the all-time collected statistic and refreshes the
	/// HUD.
	/// </summary>
	public virtual void FoodCollected()
	{
		m_foodCount += 1;
		
		if ( m_foodLabel != null )
			m_foodLabel.text = m_foodCount.ToString();

        // ItemQuantity is static, so supplies collected here add to a stock held outside this
        // component.
        ExecutiveManager.ItemQuantity[0] += 1;
        StatisticManager.IncrementStat( StatisticManager.StatType.STAT_NumExecutiveItemsCollectedEver, 1 );
        ManagerHUD.UpdateExecutiveItem();
	}
	
	/// <summary>
	/// Same steps as FoodCollected, using ItemQuantity slot 1.
	/// </summary>
	public virtual void DrinkCollected()
	{
		m_drinkCount += 1;
		
		if ( m_drinkLabel != null )
			m_drinkLabel.text = m_drinkCount.ToString();

        ExecutiveManager.ItemQuantity[1] += 1;
        StatisticManager.IncrementStat( StatisticManager.StatType.STAT_NumExecutiveItemsCollectedEver, 1 );
        ManagerHUD.UpdateExecutiveItem();
	}
	
	/// <summary>
	/// Same steps as FoodCollected, using ItemQuantity slot 2.
	/// </summary>
	public virtual void EntertainmentCollected()
	{
		m_entertainmentCount += 1;
		
		if ( m_entertainmentLabel != null )
			m_entertainmentLabel.text = m_entertainmentCount.ToString();

        ExecutiveManager.ItemQuantity[2] += 1;
        StatisticManager.IncrementStat( StatisticManager.StatType.STAT_NumExecutiveItemsCollectedEver, 1 );
        ManagerHUD.UpdateExecutiveItem();
	}

    
    /// <summary>
    /// Chooses which sound PlayBeep looks up and plays.
    /// </summary>
    public enum TamagotchiBeepType
    {
        UpDown,
        LeftRight,
        Other,
    }

    /// <summary>
    /// Excluded from Unity serialization, so it starts false, and the first press after start-up
    /// needs a frame with everything released. Any handler that acts on a press clears it. The end
    /// of Update, or subclass input code, sets it again once input is released.
    /// </summary>
    [System.NonSerialized]
    public bool IsPressAvailable;

    /// <summary>
    /// Seconds since the last OnEnable. Update ignores everything while this is below 0.1.
    /// </summary>
    float inputBlockTime;

    /// <summary>
    /// Looked up by name on first use in PlayBeep and reused afterwards.
    /// </summary>
    AudioData m_upDownBeepAudio;
    AudioData m_leftRightBeepAudio;
    AudioData m_confirmBeepAudio;

    /// <summary>
    /// The first time a beep type is needed, it looks up the sound and caches it in the matching
    /// field. It then plays the clip at its stored volume through SoundManager with high
    /// importance. Called without an argument, it plays the confirm beep used for state changes.
    /// </summary>
    public void PlayBeep(TamagotchiBeepType beepType = TamagotchiBeepType.Other)
    {
        switch ( beepType )
        {
            case TamagotchiBeepType.Other:
                // Only a null cache triggers the lookup, so later calls reuse the loaded data.
                if ( m_confirmBeepAudio == null )
                {
                    m_confirmBeepAudio = SoundManager.GetAudioByName("Tamagotchi_Beep1");
                }
                SoundManager.Play2DSound(m_confirmBeepAudio.audioClip, m_confirmBeepAudio.volumn, false, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
                break;
            // Used by TamagotchiHigherLowerManager for each up or down guess.
            case TamagotchiBeepType.UpDown:
                if ( m_upDownBeepAudio == null )
                {
                    m_upDownBeepAudio = SoundManager.GetAudioByName("Tamagotchi_Beep2");
                }
                SoundManager.Play2DSound(m_upDownBeepAudio.audioClip, m_upDownBeepAudio.volumn, false, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
                break;
            case TamagotchiBeepType.LeftRight:
                if ( m_leftRightBeepAudio == null )
                {
                    m_leftRightBeepAudio = SoundManager.GetAudioByName("Tamagotchi_Beep3");
                }
                SoundManager.Play2DSound(m_leftRightBeepAudio.audioClip, m_leftRightBeepAudio.volumn, false, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
                break;
        }
        
    }
    #endregion
}
