/*
 * Keeps one scene-wide instance that hands out pooled salvage pickups, tracks active ones in a
 * static list and drops them from enemies. Drops ask ObjectPoolManager synchronously and, if no
 * instance comes back, asynchronously, configuring the salvage in either path. FixedUpdate freezes
 * the pickups' physics outside gameplay, moves the attractor to the player and frees salvage whose
 * lifetime runs out. Money drops split an amount into up to m_maxSalvageDrop pieces, sized by how
 * the enemy's scale compares to scales seen in earlier drops.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A manager that holds all Salvages a scene has. This Manager is used to get new Salvage instances.
/// </summary>
public class SalvageManager : MonoBehaviour
{
	public enum ESalvageType
	{
		moolah,
		food,
		drink,
		entertainment
	}

	/// <summary>
	/// The static accessors read from this instance, so they need Awake to have run first.
	/// </summary>
	static SalvageManager m_instance;
	/// <summary>
	/// Every salvage handed out and not yet freed; being static, it persists apart from any one
	/// instance.
	/// </summary>
	static List<Salvage> m_salvageList = new List<Salvage>();

	[SerializeField] SalvageAttractor m_salvageAttractor = null;
	[SerializeField] GameObject m_salvagePrefab = null;
	[SerializeField] float m_salvageLifeTime = 60f;
	[SerializeField] float m_salvageMoveMinForce = 0.2f;
	[SerializeField] float m_salvageMoveMaxForce = 2f;
	[SerializeField, Tooltip("The minimum scale a salvage item may be.")] float m_minSalvageScale = 0.1f;
	[SerializeField, Tooltip("The maximum scale a salvage item may be.")] float m_maxSalvageScale = 2f;
	[SerializeField, Tooltip("The maximum number of salvage that an enemy may drop.")] int m_maxSalvageDrop = 4;

	/// <summary>
	/// Running maximum, minimum and history of enemyMoolahScale across all drops; the minimum
	/// starts at the largest float so the first drop sets it, and the maximum starts at -1.
	/// </summary>
	static float salvageMaxScale = -1;
	static float salvageMinScale = 3.4028235e+38f;
	static List<float> salvageScaleRecord = new List<float>();

	public static float SalvageMoveMinForce { get { return m_instance.m_salvageMoveMinForce; } }
	public static float SalvageMoveMaxForce { get { return m_instance.m_salvageMoveMaxForce; } }
	public static float SalvageLifeTime { get { return m_instance.m_salvageLifeTime; } }

	/// <summary>
	/// The first instance becomes the singleton and, when MainGameController exists, is parented
	/// under it; a later duplicate destroys its GameObject and logs an error.
	/// </summary>
	void Awake()
	{
		// Set up singleton

		if ( m_instance == null )
		{
			m_instance = this;
			
			// necessary to keep pooling system in mind
			if (MainGameController.Exists )
			{
				MainGameController.MakeChildOf( gameObject );
			}
		}
		else if ( m_instance != this )
		{
			Destroy( gameObject );
			Debug.LogError("Duplicate " + name + " has been deleted!" );
		}
	}

	void FixedUpdate()
	{
		// Pause Check
		if(MainGameController.State != MainGameController.EState.GamePlay )
		{
			// Outside gameplay the rigidbodies stop simulating, freezing the pickups; they resume
			// once gameplay returns.
			for(int i = 0; i < m_salvageList.Count; i ++ )
			{
				m_salvageList[i].m_rigidbody.simulated = false;
			}
			return;
		}
		else
		{
			for(int i = 0; i < m_salvageList.Count; i ++ )
			{
				m_salvageList[i].m_rigidbody.simulated = true;
			}
		}

		// The attractor follows the player each physics step.
		m_salvageAttractor.rigidbody.position = PlayerShip.GetTransform().position;

		for(int i = 0; i < m_salvageList.Count; i ++ )
		{
			// Individual Salvage Life
			if(m_salvageLifeTime != -1 )
			{
				m_salvageList[i].lifeTime -= Time.deltaTime;
				if(m_salvageList[i].lifeTime <= 0 )
				{
					FreeSalvageInstance( m_salvageList[i] );
					i --;
				}
			}
		}

	}

	/// <summary>
	/// Gets a new instance of salvage item. This will call generate a salvage item if there isn't any free instances left.
	/// </summary>
	/// <returns>The salvage instance.</returns>
	public static Salvage GetSalvageInstance()
	{
		// we can't have duplication of prefabs if they all are named
		PooledObject salvageOBJ = ObjectPoolManager.GetObjectInstance(m_instance.m_salvagePrefab.name, null, Vector3.zero, Quaternion.identity, Vector3.one);
		// original function will not contain an explicit name and will aquire it by sorting objects, this will break naming conventions and throw errors, hence the use of the prefab's name
		if ( salvageOBJ != null )
		{

			// A pooled instance is activated, tracked, given a full lifetime and its collider
			// enabled; null means the pool had none, and callers fall back to
			// GetSalvageInstanceAsync.
			Salvage result = salvageOBJ.GetComponent<Salvage>();
			result.gameObject.SetActive( true );

			m_salvageList.Add( result );

			result.lifeTime = SalvageLifeTime;

			result.m_collider.enabled = true;

			return result;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Gets a new instance of salvage item asynchronousty. This will call generate a salvage item if there isn't any free instances left.
	/// </summary>
	/// <returns>The salvage instance.</returns>
	public static void GetSalvageInstanceAsync( System.Action<Salvage> callback )
	{
		// we can't have duplication of prefabs if they all are named
		ObjectPoolManager.GenerateObjectInstanceAsync(
		m_instance.m_salvagePrefab.name,
		null,
		Vector3.zero,
		Quaternion.identity,
		Vector3.one,
		(PooledObject salvageOBJ) =>
		{
			// Same setup as GetSalvageInstance, done when the generated instance arrives; the
			// callback gets null if none was made.
			if ( salvageOBJ != null )
			{
				Salvage result = salvageOBJ.GetComponent<Salvage>();
				result.gameObject.SetActive( true );
				
				m_salvageList.Add( result );
				
				result.lifeTime = SalvageLifeTime;
				
				result.m_collider.enabled = true;
				
				if ( callback != null )
					callback( result );
			}
			else
			{
				if ( callback != null )
					callback( null );
			}
		});

	}

	/// <summary>
	/// Releases to the pool first, then stops tracking; list order shifts, so loops over
	/// m_salvageList must account for the removal.
	/// </summary>
	public static void FreeSalvageInstance( Salvage salvage )
	{
		salvage.ReleaseInstance();

		m_salvageList.Remove( salvage );
	}

    public static void dropSalvage(float amount, float enemyMoolahScale, Vector3 position, bool doBubble = true ) 
	{
        // Queues the salvage tutorial dialog on every drop.
        Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerSalvage));

        salvageMaxScale = Mathf.Max(salvageMaxScale, enemyMoolahScale);
        salvageMinScale = Mathf.Min(salvageMinScale, enemyMoolahScale);

        // The average covers every scale recorded so far, including this one.
        salvageScaleRecord.Add(enemyMoolahScale);
        float average = 0;
        for (int i = 0; i < salvageScaleRecord.Count; i++)
        {
            average += salvageScaleRecord[i];
        }
        average /= salvageScaleRecord.Count;

        float scaleMultiplyer = 0;
        // Scales at or below the average map to 0.5-0.75 and those above to 0.75-1. E.g. after
        // earlier scales 2 and 6, a scale of 4 makes the average 4 and gives 0.5 + (4-2)/(4-2) *
        // 0.25 = 0.75; the very first drop has min equal to average and gets 0.5.
        if (enemyMoolahScale <= average)
        {
            if (average - salvageMinScale != 0)
            {
                scaleMultiplyer = 0.5f + (enemyMoolahScale - salvageMinScale) / (average - salvageMinScale) * 0.25f;
            }
            else
            {
                scaleMultiplyer = 0.5f;
            }
        }
        else
        {
            if (salvageMaxScale - average != 0)
            {
                scaleMultiplyer = 1 - (salvageMaxScale - enemyMoolahScale) / (salvageMaxScale - average) * 0.25f;
            }
            else
            {
                scaleMultiplyer = 1f;
            }
        }


		int numOfDrop = m_instance.m_maxSalvageDrop;
		float amountLeft = amount;
		float localScale = 1f;
		float dropAmount = 0;
		List<float> moolahResult = new List<float>();
		// Each piece is drawn between amountLeft * (scaleMultiplyer - 0.5) * 2 and amountLeft, so
		// a higher multiplier gives larger, fewer pieces; at 1 the first piece takes everything.
		// E.g. 100 at 0.75: the first piece falls in 50-100, say 70, the next in 15-30. The last
		// allowed piece takes the remainder; an amount of 0 gives no pieces.
		for(; numOfDrop > 0 && amountLeft > 0; numOfDrop -- )
		{
			dropAmount = Random.Range( amountLeft * (scaleMultiplyer - 0.5f)*2, amountLeft );
			
			// last drop
			if( numOfDrop == 1 )
			{
				dropAmount = amountLeft;
			}
			
			amountLeft -= dropAmount;
			moolahResult.Add( dropAmount );
		}
		
		// moolahToGive and salvage are declared inside the loop, so each async callback keeps its
		// own piece.
		for(int i = 0; i < moolahResult.Count; i ++ )
		{
			float moolahToGive = moolahResult[i];

            Salvage salvage = GetSalvageInstance();
            if (salvage == null)
            {
                GetSalvageInstanceAsync(delegate(Salvage callbackObj)
                {
                    salvage = callbackObj;
                    if (salvage != null)
                    {
                        // Size is lerped by the piece's share of the whole times the multiplier,
                        // clamped by Lerp to 0-1; e.g. 70 of 100 at 0.75 gives t = 0.525.
                        localScale = Mathf.Lerp(m_instance.m_minSalvageScale, m_instance.m_maxSalvageScale, moolahToGive / amount * scaleMultiplyer);
                        salvage.moneyToGive = moolahToGive;
                        salvage.Type = SalvageManager.ESalvageType.moolah;
                        salvage.transform.localScale = new Vector3(localScale, localScale, localScale);
                        salvage.doBubble = doBubble;
                        salvage.VisualSize = 1f;

                        salvage.transform.position = position;
                        salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
                    }
                });
            }
            else
            {
                // Same setup as the async branch, applied immediately; the force pushes the pickup
                // in a random direction with a magnitude between the min and max move forces.
                localScale = Mathf.Lerp(m_instance.m_minSalvageScale, m_instance.m_maxSalvageScale, moolahToGive / amount * scaleMultiplyer);
                salvage.moneyToGive = moolahToGive;
                salvage.Type = SalvageManager.ESalvageType.moolah;
                salvage.transform.localScale = new Vector3(localScale, localScale, localScale);
                salvage.doBubble = doBubble;
                salvage.VisualSize = 1f;

                salvage.transform.position = position;
                salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
            }
		}
		
	}

    public static void dropExecutiveItem(float foodPossibility, float drinkPossibility, float entertainmentPossibility, Vector3 position ) 
	{
		// Nothing drops while there are no executives.
		if( ExecutiveManager.NumOfExecutives == 0 )
		{
			return;
		}
		
		// The roll is compared with cumulative thresholds: up to food gives food, up to food+drink
		// gives drink, up to the sum gives entertainment, above it nothing. E.g. 0.2, 0.1 and 0.05
		// with a roll of 0.25 give drink, with 0.4 nothing.
		float roll = Random.value;
		
		if( roll > foodPossibility + drinkPossibility + entertainmentPossibility )
		{
			return;
		}
		
		
		// entertainment
		if( roll > foodPossibility + drinkPossibility )
		{
			Salvage salvage = GetSalvageInstance();
            if (salvage == null)
            {
                GetSalvageInstanceAsync(delegate(Salvage callbackObj)
                {
                    salvage = callbackObj;
                    if (salvage != null)
                    {
                        salvage.Type = SalvageManager.ESalvageType.entertainment;
                        salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                        salvage.VisualSize = 1f;

                        salvage.transform.position = position;
                        salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
                    }
                });
            }
            else
            {
                salvage.Type = SalvageManager.ESalvageType.entertainment;
                salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                salvage.VisualSize = 1f;

                salvage.transform.position = position;
                salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
            }
		}
		// drink
		else if( roll > foodPossibility )
		{
			Salvage salvage = GetSalvageInstance();
            if (salvage == null)
            {
                GetSalvageInstanceAsync(delegate(Salvage callbackObj)
                {
                    salvage = callbackObj;
                    if (salvage != null)
                    {
                        salvage.Type = SalvageManager.ESalvageType.drink;
                        salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                        salvage.VisualSize = 1f;

                        salvage.transform.position = position;
                        salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
                    }
                });
            }
            else
            {
                salvage.Type = SalvageManager.ESalvageType.drink;
                salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                salvage.VisualSize = 1f;

                salvage.transform.position = position;
                salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
            }
		}
		// food
		else
		{
			Salvage salvage = GetSalvageInstance();
            if (salvage == null)
            {
                GetSalvageInstanceAsync(delegate(Salvage callbackObj)
                {
                    salvage = callbackObj;
                    if (salvage != null)
                    {
                        salvage.Type = SalvageManager.ESalvageType.food;
                        salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                        salvage.VisualSize = 1f;

                        salvage.transform.position = position;
                        salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
                    }
                });
            }
            else
            {
                salvage.Type = SalvageManager.ESalvageType.food;
                salvage.transform.localScale = new Vector3(1f, 1f, 1f);
                salvage.VisualSize = 1f;

                salvage.transform.position = position;
                salvage.m_rigidbody.AddForce(Random.insideUnitCircle.normalized * Random.Range(SalvageMoveMinForce, SalvageMoveMaxForce));
            }
		}

        // The executive item tutorial is queued once a pickup has been requested, even if it only
        // arrives later through the async path.
        Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.CollectExecutiveItem));
	}
	
	/// <summary>
	/// Reads and writes the attraction radius of the serialized attractor.
	/// </summary>
	public static float AttractorRadius
	{
        get { return m_instance.m_salvageAttractor.AttractRadius; }
        set { m_instance.m_salvageAttractor.AttractRadius = value; }
	}

	public static void ClearAllSalvage()
	{
		// The iterator lowers and raises i, keeping it at 0, and each FreeSalvageInstance removes
		// entry 0, so the loop runs until the list is empty.
		for(int i = 0; i < m_salvageList.Count; i --, i ++ )
		{
			FreeSalvageInstance( m_salvageList[i] );
		}

		// The attractor is cleared separately after the tracked list.
		m_instance.m_salvageAttractor.ClearAllSalvage();
	}
}
