/*
 * Plays timed transition screens from a singleton. Awake deactivates every object that a time
 * event would later enable. PlayShipTransition takes the first screen whose type matches, tints
 * its atmosphere from the triggering planet's _SurfaceColor and its camera and background with the
 * current solar system color, then starts playTransition. The coroutine applies time events in
 * order on real time, waits out Duration, deactivates all enabled objects, calls the callback and
 * clears IsWorking.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipTransitionManager : MonoBehaviour 
{
	public delegate void OnFinishDelegate();

	private static ShipTransitionManager m_instance;
	private OnFinishDelegate onFinish;
    /// <summary>
    /// Set during the coroutine's first synchronous step, so a call straight after a start is
    /// already rejected.
    /// </summary>
    private bool IsWorking;

	public static bool Exists
	{
		get { return m_instance != null; }
	}

	public enum ShipTransitionType
	{
		EnterMotherBase,
		LeaveMotherBase,
		EnterPlanet,
		LeavePlanet,
		EnterWormhole,
		LeaveWormhole,
		TeleportSolarSystem,
		GameOverScreen,
		AllObjectiveComplete,
	    RacingComplete,
        BeatenAllBosses,
		Max
	}

	[System.Serializable]
	public struct timeEvent
	{
		/// <summary>
		/// Seconds from the start of the transition, not from the previous event.
		/// </summary>
		public float time;
		public GameObject[] enableObject;
		public GameObject[] disabledObject;
	}

	[System.Serializable]
	public struct ShipTransitionScreen
	{
		public ShipTransitionType type;
		public float Duration;
		public Camera camera;

		[Header("Atmosphere")]
		public Renderer[] atmosphereRenderers;
		public UISprite[] atmosphereSprites;

		[Header("Solar System Background")]
		public Renderer[] backgroundRenderers;
		public UISprite[] backgroundSprites;

		[Header("Time Events")]
		public timeEvent[] TimeEvents;
	}

	[SerializeField]
	private ShipTransitionScreen[] m_transitionScreens = new ShipTransitionScreen[(int)ShipTransitionType.Max];

	void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
		}
		else if (m_instance != this)
		{
			Destroy(gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}

        IsWorking = false;

		//disable all
		for (int i =0;i< m_transitionScreens.Length;i++)
		{
			// Only enableObject lists are switched off; disabledObject entries keep their scene
			// state.
			for (int j =0;j< m_transitionScreens[i].TimeEvents.Length ;j++ )
			{
				for (int k =0;k< m_transitionScreens[i].TimeEvents[j].enableObject.Length;k++)
				{
					m_transitionScreens[i].TimeEvents[j].enableObject[k].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Ignored while a transition plays. Outside the front end and loading, the state switches to
	/// CutScene before the lookup, and when no screen matches the type nothing else runs and the
	/// callback is not called.
	/// </summary>
	public static void PlayShipTransition(ShipTransitionType transitionType, OnFinishDelegate callback = null)
	{
        if( m_instance.IsWorking )
        {
            return;
        }

	    if (MainGameController.State != MainGameController.EState.FrontEnd && MainGameController.State != MainGameController.EState.Loading)
	    {
	        MainGameController.State = MainGameController.EState.CutScene;
	    }

		ShipTransitionScreen l_transitionScreen;
		// Left as a default value and only used when a match is found.
		l_transitionScreen = new ShipTransitionScreen();

		bool l_found = false;
		for (int i = 0; i < m_instance.m_transitionScreens.Length; i++)
		{

			if (m_instance.m_transitionScreens[i].type == transitionType)
			{
				l_found = true;
				l_transitionScreen = m_instance.m_transitionScreens[i];
				break;
			}
		}

		if (l_found)
		{
			if (PlayerShip.triggerInfo.triggerType == PlayerShip.ETriggeredType.Planet)
			{
				Renderer l_rend = PlayerShip.triggerInfo.triggerObj.GetComponent<Renderer>();
				if (l_rend != null)
				{
					// The planet color comes from the shader property _SurfaceColor on the trigger
					// object's material.
					Color l_color = l_rend.material.GetColor("_SurfaceColor");

					for (int i = 0; i < l_transitionScreen.atmosphereRenderers.Length; i++)
					{
						l_transitionScreen.atmosphereRenderers[i].material.color = l_color;
					}

					for (int i = 0; i < l_transitionScreen.atmosphereSprites.Length; i++)
					{
						l_transitionScreen.atmosphereSprites[i].color = l_color;
					}
				}
			}

			if (l_transitionScreen.camera != null)
			{
				l_transitionScreen.camera.backgroundColor = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();
			}

			for (int i = 0; i < l_transitionScreen.backgroundRenderers.Length; i++)
			{
				l_transitionScreen.backgroundRenderers[i].material.color = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();
			}

			for (int i = 0; i < l_transitionScreen.backgroundSprites.Length; i++)
			{
				l_transitionScreen.backgroundSprites[i].color = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();
			}

			// Colors set above stay on these materials and sprites after the transition ends.
			m_instance.StartCoroutine(m_instance.playTransition(l_transitionScreen, callback));
		}
	}

	System.Collections.IEnumerator playTransition(ShipTransitionScreen transitionScreen,OnFinishDelegate callback)
	{
		// In the front end or while loading, nothing is shown and the callback runs at once.
		if (MainGameController.State == MainGameController.EState.FrontEnd || MainGameController.State == MainGameController.EState.Loading)
		{
			if (callback != null)
			{
				callback();
			}

			yield break;
		}

	    IsWorking = true;

		// Real time ignores Time.timeScale, so event timing runs even when the game is paused.
		float l_timer = Time.realtimeSinceStartup;

		for (int i = 0; i < transitionScreen.TimeEvents.Length; i++)
		{
			while ((Time.realtimeSinceStartup - l_timer) < transitionScreen.TimeEvents[i].time)
			{
				// Polls about once per frame until this event's time is reached.
				yield return new WaitForSeconds(Time.deltaTime);
			}

			for (int k = 0; k < transitionScreen.TimeEvents[i].enableObject.Length; k++)
			{
				transitionScreen.TimeEvents[i].enableObject[k].SetActive(true);
			}

			for (int k = 0; k < transitionScreen.TimeEvents[i].disabledObject.Length; k++)
			{
				transitionScreen.TimeEvents[i].disabledObject[k].SetActive(false);
			}

			// An event later than Duration still fires once: with Duration 3 and events at 1, 4
			// and 5, the 4 s event fires at 4 s and the 5 s event is skipped.
			if ((Time.realtimeSinceStartup - l_timer) >= transitionScreen.Duration)
			{
				break;
			}
		}

		//delay before remove everything
		while ((Time.realtimeSinceStartup - l_timer) < transitionScreen.Duration)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		//disable all
		for (int j = 0; j < transitionScreen.TimeEvents.Length; j++)
		{
			for (int k = 0; k < transitionScreen.TimeEvents[j].enableObject.Length; k++)
			{
				transitionScreen.TimeEvents[j].enableObject[k].SetActive(false);
			}
		}

		// Runs before IsWorking is cleared, so a transition requested from inside the callback is
		// ignored.
		if (callback != null)
		{
			callback();
		}

	    IsWorking = false;
	}
}
