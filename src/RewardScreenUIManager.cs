/*
 * Singleton reward popup that shows a title, a timed list of stat rows, and bursts of salvage
 * around the player. The static Show starts three coroutines on the instance at once. One shows
 * the title and hides everything after m_rewardScreenDuration. One reveals stats one at a time.
 * One drops salvage in steps. Stat rows come from a static pool that grows on demand. Whenever the
 * game leaves the GamePlay state, Update hides the screen and every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardScreenUIManager : MonoBehaviour {

	static RewardScreenUIManager m_instance;
	/// <summary>
	/// Static, so the pool is shared by all instances; it is cleared only when the first instance
	/// registers.
	/// </summary>
	static List<RewardStat> m_statList = new List<RewardStat>();

	public struct RewardStruct {
		public string statName, statValue;
	}

	[SerializeField] GameObject m_rewardScreenRoot;
	[SerializeField] UIGrid m_statGrid;
	[SerializeField] UILabel m_titleLabel;
	[SerializeField] GameObject m_statPrefab;
	[SerializeField] string[] m_randomStatLocs;

	[SerializeField]
	float m_rewardScreenDuration = 3.0f;

	[Header("Moolah drop related")]
	[SerializeField]
	int m_fireWorksNum = 15;
	[SerializeField]
	float m_firewordDuration = 3.0f;

	[Header("Random Stat")]
	[SerializeField]
	float m_timeBetweenStats = 0.5f;

	public static bool isShown
	{
		// Reads through the static instance, so it needs a registered instance.
		get { return m_instance.m_rewardScreenRoot.activeInHierarchy; }
	}

	void Awake() {
		if (m_instance == null) {
			m_instance = this;
			m_statList.Clear ();
		} else if (m_instance != this) {
			Destroy (gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}

		m_rewardScreenRoot.SetActive (false);
	}

	void Update () {
		if (MainGameController.State != MainGameController.EState.GamePlay) {
			m_rewardScreenRoot.SetActive(false);
			for (int i = 0; i < m_statList.Count; i++) {
				m_statList [i].gameObject.SetActive (false);
			}
			return;
		}

	}

	void InstantiateRewardStat() {
		// Clones the prefab into the grid, adds it to the pool hidden, and repositions the grid
		// for the new child.
		GameObject go = NGUITools.AddChild (m_statGrid.gameObject, m_instance.m_statPrefab);
		RewardStat newStat = go.GetComponent<RewardStat> ();
		m_statList.Add (newStat);
		go.SetActive (false);
		m_statGrid.Reposition ();
	}

	public static void Show(string _titleString,
		RewardStruct[] _stats, float _moolahDrop, float _moolahScale,  int _randomStat = 0) {
		m_instance.StartCoroutine(m_instance.FireworksCoroutine(_moolahDrop, _moolahScale));
		m_instance.StartCoroutine(m_instance.StatsCoroutine(_stats, _randomStat));
		m_instance.StartCoroutine(m_instance.ScreenCoroutine(_titleString));
	}

	IEnumerator ScreenCoroutine (string _titleString) {
		m_instance.m_rewardScreenRoot.SetActive (true);
		m_instance.m_titleLabel.text = _titleString;

		yield return new WaitForSeconds (m_rewardScreenDuration);
		m_instance.m_rewardScreenRoot.SetActive (false);
		for (int i = 0; i < m_statList.Count; i++) {
			m_statList [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Splits the drop into m_fireWorksNum equal parts spaced over m_firewordDuration. With the
	/// defaults of 15 and 3 s, a part lands every 0.2 s and each part gets one fifteenth of
	/// _moolahDrop. No drop happens when _moolahDrop is zero or less.
	/// </summary>
	IEnumerator FireworksCoroutine(float _moolahDrop, float _moolahScale) {
		if (_moolahDrop > 0.0f) {
			for (int i = 0; i < m_fireWorksNum; ++i) {
				yield return new WaitForSeconds (m_firewordDuration / m_fireWorksNum);
				// A random point within 1.5 times the attractor radius, flattened to z 0, then
				// offset from the player ship.
				Vector3 randomPos = Random.onUnitSphere * SalvageManager.AttractorRadius*1.5f;
				randomPos.z = 0;
				SalvageManager.dropSalvage (
					_moolahDrop / m_fireWorksNum,
					_moolahScale,
					PlayerShip.GetTransform ().position + randomPos,
					true);
			}
		}
	}

	/// <summary>
	/// Shows the given stats first and then _randomStat extra rows with random localized names and
	/// values from 1 to 98. Each row waits m_timeBetweenStats before the next.
	/// </summary>
	IEnumerator StatsCoroutine(RewardStruct[] _stats, int _randomStat = 0) {
		List<int> m_randomStatIndex = new List<int>();
		for (int i = 0; i < _stats.Length + _randomStat; i++) {
			if (m_statList.Count <= i)
				m_instance.InstantiateRewardStat ();
			if (i < _stats.Length) {
				m_statList [i].UpdateStat (_stats [i].statName, _stats [i].statValue);
				m_statList [i].gameObject.SetActive (true);
			} else {
				int rand = Random.Range(0, m_randomStatLocs.Length);
				// Random names stay distinct only while fewer random rows have been made than
				// there are names. With 3 names and 5 random rows, the first 3 differ and the last
				// 2 may repeat.
				while (i-_stats.Length < m_randomStatLocs.Length && m_randomStatIndex.Contains(rand))
					rand = Random.Range(0, m_randomStatLocs.Length);
				m_randomStatIndex.Add(rand);
				m_statList [i].UpdateStat (Localization.Get (m_randomStatLocs [rand]), Random.Range(1,99).ToString());
				m_statList [i].gameObject.SetActive (true);
			}

			yield return new WaitForSeconds (m_timeBetweenStats);
		}
	}
}
