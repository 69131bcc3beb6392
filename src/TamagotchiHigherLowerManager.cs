/*
 * Runs a higher-or-lower card game. The player sees one card and pushes up or down to guess
 * whether a hidden next card is higher or lower, and equal ranks count as correct. The base class
 * calls GamePlayUpdate each frame during play, and it reads input and calls GuessHigher or
 * GuessLower. A right guess scores a point and moves the hidden card into view. A wrong guess
 * reveals the hidden card and ends the game through the base State setter. Each redraw through
 * UpdateCard also drives a round counter that now and then shows a bonus item, which is paid out
 * on the next redraw.
 */
using UnityEngine;

public class TamagotchiHigherLowerManager : TamagotchiMinigameBase
{
    #region Public Variables
	
	[SerializeField]
	private UILabel[] m_cardLabel;
	[Header("Bonus")]
	[SerializeField]
	private TamagotchiMinigame_DroppingItem m_bonusPrefab;
	[SerializeField]
	private int m_minRewardRound;
	[SerializeField]
	private int m_maxRewardRound;
	
    #endregion

    #region Private Variables
	
	/// <summary>
	/// The current pair is the hidden next card and the showed pair is the card on screen. Ranks
	/// run 1 to 13 and suits 0 to 3.
	/// </summary>
	private int m_currentValue;
	private int m_showedValue;
	private int m_currentSuit;
	private int m_showedSuit;
	private int m_rewardRoundCount;
	private int m_targetRewardRound;
	
    #endregion

    #region Public Functions

    protected override void Awake()
    {
        base.Awake();

        this.Reset();
    }

    protected override void GamePlayUpdate()
    {
        base.GamePlayUpdate();

        this.UpdateInput();
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so suits come out as 0 to 3 and ranks as 1 to
    /// 13.
    /// </summary>
    protected override void Reset()
    {		
		m_currentSuit = UnityEngine.Random.Range(0, 4);
		m_showedSuit = UnityEngine.Random.Range(0, 4);
		m_currentValue = UnityEngine.Random.Range(1, 14);
		m_showedValue = UnityEngine.Random.Range(1, 14);
		
		// UpdateCard also moves the bonus counter and may change the bonus object. The next three
		// lines overwrite that, so every game starts with the bonus hidden and the counter at
		// zero.
		this.UpdateCard(m_showedSuit, m_showedValue);
		
		m_bonusPrefab.gameObject.SetActive(false);
		m_rewardRoundCount = 0;
		m_targetRewardRound = UnityEngine.Random.Range(m_minRewardRound, m_maxRewardRound+1);
		
        // Base Reset runs last and zeroes Score, the supply counts and their labels.
        base.Reset();
    }
	
	#endregion
	
    #region Private Functions
	
	private void UpdateCard(int suits, int Value)
	{
		for ( int i =0 ; i < m_cardLabel.Length ; i++ )
		{
			switch ( suits )
			{
				case 0:
				{
					m_cardLabel[i].text = "♥";
				} break;
				case 1:
				{
					m_cardLabel[i].text = "♦";
				} break;
				case 2:
				{
					m_cardLabel[i].text = "♣";
				} break;
				case 3:
				{
					m_cardLabel[i].text = "♠";
				} break;
			}
			
			// Rank 1 prints as A and ranks 11 to 13 print as J, Q and K. All other ranks print as
			// digits.
			switch ( Value )
			{
				case 1:
				{
					m_cardLabel[i].text += "\nA";
				} break;
				
				case 2:
				{
					m_cardLabel[i].text += "\n2";
				} break;
				
				case 3:
				{
					m_cardLabel[i].text += "\n3";
				} break;
				
				case 4:
				{
					m_cardLabel[i].text += "\n4";
				} break;
				
				case 5:
				{
					m_cardLabel[i].text += "\n5";
				} break;
				
				case 6:
				{
					m_cardLabel[i].text += "\n6";
				} break;
				
				case 7:
				{
					m_cardLabel[i].text += "\n7";
				} break;
				
				case 8:
				{
					m_cardLabel[i].text += "\n8";
				} break;
				
				case 9:
				{
					m_cardLabel[i].text += "\n9";
				} break;
				
				case 10:
				{
					m_cardLabel[i].text += "\n10";
				} break;
				
				case 11:
				{
					m_cardLabel[i].text += "\nJ";
				} break;
				
				case 12:
				{
					m_cardLabel[i].text += "\nQ";
				} break;
				
				case 13:
				{
					m_cardLabel[i].text += "\nK";
				} break;
			}
			
		}
		
		// A bonus made visible on the previous redraw is collected on this one, whether the guess
		// that caused this redraw was right or wrong.
		if ( m_bonusPrefab.gameObject.activeSelf )
		{
			switch(m_bonusPrefab.itemType)
			{
				case TamagotchiMinigame_DroppingItem.ItemType.Food:
				{
					this.FoodCollected();
				} break;
				case TamagotchiMinigame_DroppingItem.ItemType.Drink:
				{
					this.DrinkCollected();
				} break;
				case TamagotchiMinigame_DroppingItem.ItemType.Entertainment:
				{
					this.EntertainmentCollected();
				} break;
				case TamagotchiMinigame_DroppingItem.ItemType.RandomSupplys:
				{
					// Range(0, 3) yields 0, 1 or 2, so food, drink and entertainment are equally
					// likely.
					int rng = UnityEngine.Random.Range(0, 3);
					switch(rng)
					{
						case 0:
						{
							this.FoodCollected();
						} break;
						case 1:
						{
							this.DrinkCollected();
						} break;
						case 2:
						{
							this.EntertainmentCollected();
						} break;
					}
				} break;
			}
			
			m_bonusPrefab.gameObject.SetActive(false);
		}
		else
		{
			// Example with a target of 3: the first two redraws raise the count to 1 and 2. The
			// third reaches 3, shows the bonus and rolls a new target. The fourth redraw awards
			// the bonus.
			m_rewardRoundCount += 1;
			
			if ( m_rewardRoundCount >= m_targetRewardRound )
			{
				m_bonusPrefab.gameObject.SetActive(true);
				m_rewardRoundCount = 0;
				m_targetRewardRound = UnityEngine.Random.Range(m_minRewardRound, m_maxRewardRound+1);
			}
		}
	}
	
	/// <summary>
	/// A lower guess wins when the hidden rank is less than or equal to the shown one, so a hidden
	/// 7 under a shown 7 still scores. On a win the hidden card becomes the shown card and a new
	/// hidden card is drawn. On a loss the hidden card is displayed, and setting GameOver saves the
	/// high score.
	/// </summary>
	private void GuessLower()
	{
		if ( m_currentValue <= m_showedValue )
		{
			this.Score += 1;
			
			m_showedSuit = m_currentSuit;
			m_showedValue = m_currentValue;
			
			m_currentSuit = UnityEngine.Random.Range(0, 4);
			m_currentValue = UnityEngine.Random.Range(1, 14);
			
			this.UpdateCard(m_showedSuit, m_showedValue);
		}
		else
		{
			this.UpdateCard(m_currentSuit, m_currentValue);
			
			this.State = TamagotchiMinigameBase.EState.GameOver;
		}
	}
	
	/// <summary>
	/// Same as GuessLower with the comparison reversed, and equal ranks win here too.
	/// </summary>
	private void GuessHigher()
	{
		if ( m_currentValue >= m_showedValue )
		{
			this.Score += 1;
			
			m_showedSuit = m_currentSuit;
			m_showedValue = m_currentValue;
			
			m_currentSuit = UnityEngine.Random.Range(0, 4);
			m_currentValue = UnityEngine.Random.Range(1, 14);
			
			this.UpdateCard(m_showedSuit, m_showedValue);
		}
		else
		{
			this.UpdateCard(m_currentSuit, m_currentValue);
			
			this.State = TamagotchiMinigameBase.EState.GameOver;
		}
	}
	
	/// <summary>
	/// Up guesses higher and down guesses lower, from either the d-pad or the left stick. Each
	/// guess clears IsPressAvailable, and it is set again only when both axes rest at zero and
	/// neither face button is held.
	/// </summary>
	private void UpdateInput()
	{
		if ( this.IsPressAvailable )
		{
			if ( m_input.GetAxis(NBInputManager.EAxis.dPadVertical) > 0.0f || 
					m_input.GetAxis(NBInputManager.EAxis.leftStickVertical) > 0.0f)
			{
				this.GuessHigher();
				this.IsPressAvailable = false;
				PlayBeep(TamagotchiBeepType.UpDown);
			}
		}
		
		if ( this.IsPressAvailable )
		{
			if ( m_input.GetAxis(NBInputManager.EAxis.dPadVertical) < 0.0f || 
					m_input.GetAxis(NBInputManager.EAxis.leftStickVertical) < 0.0f)
			{
				// An Ace (1) is the lowest rank, so a down press on it counts as higher. That
				// always wins, because every hidden rank is at least 1.
				if ( m_showedValue == 1 )
				{
					this.GuessHigher();
					this.IsPressAvailable = false;
					PlayBeep(TamagotchiBeepType.UpDown);
				}
				else
				{
					this.GuessLower();
					this.IsPressAvailable = false;
					PlayBeep(TamagotchiBeepType.UpDown);
				}
			}
		}
		
		if ( m_input.GetAxis(NBInputManager.EAxis.dPadVertical) == 0.0f && 
				m_input.GetAxis(NBInputManager.EAxis.leftStickVertical) == 0.0f && 
				!m_input.GetButton(NBInputManager.EButton.FaceButtonDown) &&
				!m_input.GetButton(NBInputManager.EButton.FaceButtonRight))
		{
			this.IsPressAvailable = true;
		}
	}
	
	#endregion
}
