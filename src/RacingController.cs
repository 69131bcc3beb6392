/*
 * Runs a timed gate race. While the game is in gameplay it counts down a random wait, then, if the
 * racing radar upgrade is owned, spawns a chain of pooled gates and later adds the end gate once
 * the start and middle gates exist. Passing the first gate starts the race clock, and each later
 * gate passed in order adds time. Reaching the last gate or running out of time shows the reward
 * screen. State lives in statics reached through the single instance, so Awake must run before
 * Spawn, Reset or PassThroughGate are called, and an untouched course is reset after a set
 * duration.
 */
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class RacingController : MonoBehaviour
{
	// Singleton
	private static RacingController m_instance = null;

	/// <summary>
	/// Index of the gate the player must pass next; zero means the race has not begun, since only
	/// passing gate 0 moves it past zero.
	/// </summary>
	public static int NextGateIndex { get { return m_nextGateIndex; } }
	private static int m_nextGateIndex = 0;
	public static List<RacingGate> gateList { get { return m_gateList; } }
	private static List<RacingGate> m_gateList = new List<RacingGate>();
	/// <summary>
	/// True only between passing the first gate and the clock running out; Reset sets the clock to
	/// -1, which turns this false.
	/// </summary>
	public static bool IsStarted { get { return m_nextGateIndex != 0 && m_raceTimer > 0; } }

	/// <summary>
	/// Fraction of the visible edge radius inside which the start gate is placed.
	/// </summary>
	public const float startSpawnRadiusMultiplier = 0.5f;
	/// <summary>
	/// Fraction of the visible edge radius that later gates are kept within; OnDrawGizmos draws
	/// this circle.
	/// </summary>
	public const float normalGateSpawnRadiusMultiplier = 0.8f;

	[Header("Prefab")]
	[SerializeField] private GameObject m_startGatePrefab;
	[SerializeField] private GameObject m_midGatePrefab;
	[SerializeField] private GameObject m_endGatePrefab;

	[Header("Race Settings")]
	[SerializeField] private float m_distanceBetweenGates;
	[SerializeField] private float m_degreeBetweenGates;
	[SerializeField] private int m_minNodesNumber;
	[SerializeField] private int m_maxNodesNumber;
	[SerializeField] private float m_startTime;
	[SerializeField] private float m_timeForEachGate;
	[SerializeField] private float m_rewardMoolahMultiplier;

	[Header("Audio")]
	[SerializeField] private AudioClip m_passingGateSoundEffect;

	[Header("UI")]
	[SerializeField] private UILabel m_timeLebel;

	[SerializeField] private string m_gameOverLoc;
	[SerializeField] private string m_gameCompleteLoc;

	/// <summary>
	/// Countdown until the next spawn attempt while no course exists.
	/// </summary>
	private float m_timer;
	/// <summary>
	/// Countdown for how long a spawned course may sit unstarted before it is reset.
	/// </summary>
	private float m_durationTimer;

	/// <summary>
	/// Remaining race time in seconds; it is static and stays at its default 0 until a race starts,
	/// so IsStarted is false at load.
	/// </summary>
	private static float m_raceTimer;

	/// <summary>
	/// Total gates in the current course, including the end gate.
	/// </summary>
	private int m_randomNodesNum;
	/// <summary>
	/// Keeps the end gate from being added twice while the list stays one short across frames.
	/// </summary>
	private bool m_endGateRequested;

	[Header("Time")]
	[SerializeField] private float m_yieldTimeMin = 10;
	[SerializeField] private float m_yieldTimeMax = 10;
	[SerializeField] private float m_availableDuration = 30.0f;

	void Awake()
	{
		// A second controller destroys its own object, but the lines below still run in this call
		// and act on the first instance's label.
		if (m_instance == null)
		{
			m_instance = this;
		}
		else if (m_instance != this)
		{
			Destroy(gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}

		// Random.Range with floats includes both ends, so with the defaults of 10 and 10 the first
		// wait is exactly 10 s.
		m_timer = Random.Range(m_yieldTimeMin, m_yieldTimeMax);

		m_instance.m_timeLebel.gameObject.SetActive(false);
	}

	void Update()
	{
		if (MainGameController.State != MainGameController.EState.GamePlay)
		{
			return;
		}

		// Still available
		if (gateList.Count > 0)
		{
			// Set End Pos
			if (gateList.Count == m_randomNodesNum - 1 && !m_endGateRequested)
			{
				m_endGateRequested = true;
				// AddGate replaces this position and rotation with ones derived from the previous
				// gate.
				AddGate(m_randomNodesNum, m_endGatePrefab, Vector3.zero, Quaternion.identity);
			}

			// Race started
			if (m_raceTimer > 0 && m_nextGateIndex != 0)
			{
				m_instance.m_timeLebel.gameObject.SetActive(true);
				m_raceTimer -= Time.deltaTime;
				m_timeLebel.text = m_raceTimer.ToString("F2");
				// Fail to finish the race
				if (m_raceTimer <= 0)
				{
					// Time ran out, so this takes the failure branch.
					OnRacingFinished(m_raceTimer, gateList.Count);
				}
			}
			// Race hasn't started
			else
			{
				// An unstarted course counts down, and at zero it is removed so the no-course
				// branch resumes spawning.
				m_durationTimer -= Time.deltaTime;
				if (m_durationTimer <= 0)
				{
					Reset();
				}
			}
		}
		else
		{
			m_timer -= Time.deltaTime;
			if (m_timer <= 0)
			{
				// Courses spawn only when the racing gates indicator radar upgrade is owned; the countdown
				// restarts either way.
				if (RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.IndicatorToRacingGates] > 0)
				{
					Spawn();
				}
				m_timer = Random.Range(m_yieldTimeMin, m_yieldTimeMax);
			}
		}
	}

	/// <summary>
	/// The sign of raceLeftTime picks the result: zero or below is a failure with no rewards, and
	/// anything above is a completion; both paths end in Reset.
	/// </summary>
	private void OnRacingFinished(float raceLeftTime, float nodeNum)
	{
		// Fail to finish
		if (raceLeftTime <= 0)
		{
			RewardScreenUIManager.Show(Localization.Get(m_instance.m_gameOverLoc), new RewardScreenUIManager.RewardStruct[]{}, 0, 0);
		}
		// Reach the end
		else
		{
			RewardScreenUIManager.RewardStruct[] rewardStats = new RewardScreenUIManager.RewardStruct[2];
			rewardStats[0].statName = Localization.Get("_RACING_TIME_REMAINING");
			rewardStats[0].statValue = raceLeftTime.ToString("F2") + " s";
			rewardStats[1].statName = Localization.Get("_RACING_CHECKPOINTS");
			rewardStats[1].statValue = nodeNum.ToString();

			// Example: 5 checkpoints, a total production boost of 2 and a level multiplier of 1.5
			// give 15; the time bonus passed beside it is m_rewardMoolahMultiplier times the
			// seconds left.
			float reward = nodeNum *
							CurrencyManager.GetProductionBoostInTotal() *
							LevelDataFile.GetTargetLevelData(ExperienceManager.CurrentLevel).enemyAwardAddedMultiplier;
			RewardScreenUIManager.Show(Localization.Get(m_instance.m_gameCompleteLoc), rewardStats, reward, m_rewardMoolahMultiplier * raceLeftTime);

			StatisticManager.IncrementStat(StatisticManager.StatType.STAT_RaceCompleted, 1);
		}
		Reset();
	}

	void OnEnable()
	{
		// A race still running when the controller is enabled again outside pause is thrown away.
		if (MainGameController.State != MainGameController.EState.Pause && IsStarted)
		{
			Reset();
		}
	}

	/// <summary>
	/// Returns every gate to its pool and clears all race state; setting m_raceTimer to -1 keeps
	/// IsStarted false until gate 0 is passed again.
	/// </summary>
	public static void Reset()
	{
		m_instance.m_timeLebel.gameObject.SetActive(false);

		for (int i = 0; i < m_gateList.Count; i++)
		{
			m_gateList[i].Release();
		}
		m_gateList.Clear();
		m_instance.m_endGateRequested = false;

		m_nextGateIndex = 0;

		m_raceTimer = -1;
	}

	public static void Spawn()
	{
		// Gives the new course its full unstarted lifetime before Update resets it.
		m_instance.m_durationTimer = m_instance.m_availableDuration;

		// The controller is moved under the gameplay menu root, where its time label needs to sit.
		if (m_instance.transform.parent != GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform)
		{
			m_instance.transform.SetParent(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform);
		}

		// The integer overload excludes the maximum, so a min of 4 and a max of 7 yield 4, 5 or 6
		// gates in all.
		m_instance.m_randomNodesNum = Random.Range(m_instance.m_minNodesNumber, m_instance.m_maxNodesNumber);

		Vector3 spawnPos = Vector3.zero;
		Quaternion spawnRot = Quaternion.identity;
		// Creates every gate but the end one. Only the first position is used as given, because
		// AddGate recomputes each later gate from the gate before it.
		for (int i = 0; i < m_instance.m_randomNodesNum - 1; i++)
		{
			// Random Pos
			if (i == 0)
			{
				spawnPos = Random.insideUnitCircle * SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * startSpawnRadiusMultiplier;
				spawnRot = Quaternion.Euler(0, 0, Random.Range(0, 360));
			}

			GameObject prefab;
			if (i == 0)
			{
				prefab = m_instance.m_startGatePrefab;
			}
			else
			{
				prefab = m_instance.m_midGatePrefab;
			}

			m_instance.AddGate(m_instance.m_randomNodesNum, prefab, spawnPos, spawnRot);
		}

		m_instance.m_timer = Random.Range(m_instance.m_yieldTimeMin, m_instance.m_yieldTimeMax);
		// Marks gate 0 as next; with asynchronous creation the list may still be empty here, and
		// then the callback does this when gate 0 arrives.
		m_nextGateIndex = 0;
		if (m_gateList.Count > 0)
		{
			m_gateList[m_nextGateIndex].IsNext();
		}

		Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.RacingTutorial));
	}

	/// <summary>
	/// Takes a gate from the pool, or when none is ready creates one asynchronously and runs the
	/// same setup in the callback. A gate's index is the list count at the moment it is added. Each
	/// gate after the first is placed m_distanceBetweenGates along the previous gate's up axis,
	/// turned by a random angle, and the previous gate is then turned to face it.
	/// </summary>
	private void AddGate(int randomNodes, GameObject prefab, Vector3 spawnPos, Quaternion spawnRot)
	{
		PooledObject gate = ObjectPoolManager.GetObjectInstance(prefab.name,
		                                                        SolarSystemManager.CurrentSolarSystem.transform,
		                                                        spawnPos,
		                                                        spawnRot,
		                                                        prefab.transform.localScale
		);

		if (gate == null)
		{
			ObjectPoolManager.GenerateObjectInstanceAsync(prefab.name,
			                                              SolarSystemManager.CurrentSolarSystem.transform,
			                                              spawnPos,
			                                              spawnRot,
			                                              prefab.transform.localScale,
			                                              delegate (PooledObject callbackObj) {
																// initialize object instance
																gate = callbackObj;
																if (gate != null)
																{
																	RacingGate script = gate.GetComponent<RacingGate>();
																	script.index = m_gateList.Count;
																	script.totalNodeCount = randomNodes;
																	script.Init();
																	script.gameObject.SetActive(m_gateList.Count == 0);
																	m_gateList.Add(script);
																	if (script.index == 0)
																	{
																		script.IsNext();
																	}

																	int lastIndex = m_gateList.Count - 2;
																	if (lastIndex >= 0)
																	{
																		// recalculate pos
																		float newDegree = Random.Range(-m_instance.m_degreeBetweenGates, m_instance.m_degreeBetweenGates);
																		// Example: previous gate at the origin facing up,
																		// distance 10, angle 0; the new gate lands at (0,
																		// 10) with the same facing.
																		Vector3 spawnOffset = Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up * m_instance.m_distanceBetweenGates;
																		spawnPos = spawnOffset + m_gateList[lastIndex].transform.position;
																		spawnRot = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up);

																		if (spawnPos.sqrMagnitude > SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * normalGateSpawnRadiusMultiplier * SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * normalGateSpawnRadiusMultiplier)
																		{
																			newDegree = Mathf.Sign(SolarSystemGenerator.AngleSigned(m_gateList[lastIndex].transform.position, m_gateList[lastIndex].transform.up, Vector3.forward)) * m_instance.m_degreeBetweenGates;
																			spawnOffset = Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up * m_instance.m_distanceBetweenGates;
																			spawnPos = spawnOffset + m_gateList[lastIndex].transform.position;
																			spawnRot = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up);
																		}

																		// The previous gate takes the new heading and reruns
																		// Init, which resets its colour and keeps its number
																		// upright.
																		m_gateList[lastIndex].transform.rotation = spawnRot;
																		m_gateList[lastIndex].Init();

																		m_gateList[m_gateList.Count - 1].transform.position = spawnPos;
																		m_gateList[m_gateList.Count - 1].transform.rotation = spawnRot;
																		m_gateList[m_gateList.Count - 1].Init();
																	}
																}
																return;
															}
			);
		}
		else
		{
			RacingGate script = gate.GetComponent<RacingGate>();
			script.index = m_gateList.Count;
			script.totalNodeCount = randomNodes;
			script.Init();
			// Only the first gate is shown; PassThroughGate shows the rest once the race starts.
			script.gameObject.SetActive(m_gateList.Count == 0);
			m_gateList.Add(script);

			int lastIndex = m_gateList.Count - 2;
			if (lastIndex >= 0)
			{
				// recalculate pos
				float newDegree = Random.Range(-m_instance.m_degreeBetweenGates, m_instance.m_degreeBetweenGates);
				Vector3 spawnOffset = Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up * m_instance.m_distanceBetweenGates;
				spawnPos = spawnOffset + m_gateList[lastIndex].transform.position;
				spawnRot = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up);

				// Squared lengths are compared to avoid a square root. A gate outside the allowed
				// circle is recomputed with the full m_degreeBetweenGates, signed by
				// SolarSystemGenerator.AngleSigned's result for the previous gate.
				if (spawnPos.sqrMagnitude > SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * normalGateSpawnRadiusMultiplier * SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * normalGateSpawnRadiusMultiplier)
				{
					newDegree = Mathf.Sign(SolarSystemGenerator.AngleSigned(m_gateList[lastIndex].transform.position, m_gateList[lastIndex].transform.up, Vector3.forward)) * m_instance.m_degreeBetweenGates;
					spawnOffset = Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up * m_instance.m_distanceBetweenGates;
					spawnPos = spawnOffset + m_gateList[lastIndex].transform.position;
					spawnRot = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, newDegree) * m_gateList[lastIndex].transform.up);
				}

				m_gateList[lastIndex].transform.rotation = spawnRot;
				m_gateList[lastIndex].Init();

				m_gateList[m_gateList.Count - 1].transform.position = spawnPos;
				m_gateList[m_gateList.Count - 1].transform.rotation = spawnRot;
				m_gateList[m_gateList.Count - 1].Init();
			}
		}
	}

	/// <summary>
	/// Advances and returns true only for the gate whose index equals m_nextGateIndex; a gate
	/// passed out of order returns false and changes nothing.
	/// </summary>
	public static bool PassThroughGate(RacingGate gate)
	{
		if (gate.index == m_nextGateIndex)
		{
			m_nextGateIndex++;
			// More gates ahead
			if (m_nextGateIndex < m_gateList.Count)
			{
				// Passing gate 0 starts the clock at m_startTime and reveals the hidden gates;
				// each later gate adds m_timeForEachGate.
				if (m_nextGateIndex == 1)
				{
					m_raceTimer = m_instance.m_startTime;
					for (int i = 1; i < m_gateList.Count; i++)
					{
						m_gateList[i].gameObject.SetActive(true);
					}
				}
				else
				{
					m_raceTimer += m_instance.m_timeForEachGate;
				}
				m_gateList[m_nextGateIndex].IsNext();
			}
			// Reaching the end
			else
			{
				// Time and count are captured now because the finish runs later, in the
				// transition's callback, which also restores the gameplay state.
				float timeRecord = m_raceTimer;
				float nodeRecord = m_gateList.Count;
				ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.RacingComplete,
				delegate
				{
					MainGameController.State = MainGameController.EState.GamePlay;
					m_instance.OnRacingFinished(timeRecord, nodeRecord);
				}
				);
			}

			// The ratio of time left to m_startTime is clamped to 0..1.8, so the value passed runs
			// from 1 with no time left down to 0.1; at exactly m_startTime it is 0.5.
			float addedPitch = 2 - Mathf.Clamp(m_raceTimer / m_instance.m_startTime, 0, 1.8f);
			SoundManager.Play2DSound(m_instance.m_passingGateSoundEffect, 1.0f, false, addedPitch / 2, 0, 0, SoundManager.EImportantLevel.Low);

			return true;
		}
		return false;
	}

	void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.color = Color.red;
			// Draws only while a solar system is current, since the radius comes from it.
			if (SolarSystemManager.CurrentSolarSystemIndex != -1)
			{
				Gizmos.DrawWireSphere(Vector3.zero, SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius() * normalGateSpawnRadiusMultiplier);
			}
		}
	}
}
