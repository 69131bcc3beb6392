/*
 * Relays timed events from a cut-scene camera to EventDelegate lists set in the inspector. Each
 * public trigger sets the static current to this manager, runs its list, then clears current, so
 * handlers can find the manager that fired them. While the attached camera is enabled, Update
 * polls the right face button at the highest input priority and skips: it runs onSkip and then
 * disables the camera. The component turns itself off in Awake when no Camera is on the same
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSceneAnimationEventManager : MonoBehaviour 
{
	/// <summary>
	/// Non-null only while one of the lists below is executing.
	/// </summary>
	public static CutSceneAnimationEventManager current;

	Camera m_camera;
	public List<EventDelegate> onSkip = new List<EventDelegate>();
	public List<EventDelegate> onEvent1 = new List<EventDelegate>();
	public List<EventDelegate> onEvent2 = new List<EventDelegate>();
	public List<EventDelegate> onEvent3 = new List<EventDelegate>();
	public List<EventDelegate> onEvent4 = new List<EventDelegate>();
	public List<EventDelegate> onEvent5 = new List<EventDelegate>();
	public List<EventDelegate> onEvent6 = new List<EventDelegate>();
	public List<EventDelegate> onEvent7 = new List<EventDelegate>();
	public List<EventDelegate> onEvent8 = new List<EventDelegate>();
	public List<EventDelegate> onEvent9 = new List<EventDelegate>();
	public List<EventDelegate> onEvent10 = new List<EventDelegate>();

	void Awake()
	{
		m_camera = GetComponent<Camera>();
		if( m_camera == null )
		{
			Debug.LogError("Cut Scene Animation Event Manager should always attached on a camera.");
			// A disabled component gets no Update calls, so the skip polling never reads the
			// missing camera.
			this.enabled = false;
		}
	}

	public void SkipCutScene()
	{
		current = this;
		EventDelegate.Execute( onSkip );
		current = null;

        if (gameObject.GetComponent<Camera>() != null)
        {
            if (m_camera.enabled)
            {
                // Turning the camera off also ends the polling in Update, so one press fires
                // onSkip once per enabled period.
                m_camera.enabled = false;
            }
        }
	}

	void Update()
	{
        if (gameObject.GetComponent<Camera>() != null)
        {
            if (m_camera.enabled)
            {
                if (NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
                {
                    SkipCutScene();
                }
            }
        }
	}



	/// <summary>
	/// Event1 to Event10 all follow this pattern, each running the list with the matching number.
	/// </summary>
	public void Event1()
	{
		current = this;
		EventDelegate.Execute( onEvent1 );
		current = null;
	}

	public void Event2()
	{
		current = this;
		EventDelegate.Execute( onEvent2 );
		current = null;
	}

	public void Event3()
	{
		current = this;
		EventDelegate.Execute( onEvent3 );
		current = null;
	}

	public void Event4()
	{
		current = this;
		EventDelegate.Execute( onEvent4 );
		current = null;
	}
	public void Event5()
	{
		current = this;
		EventDelegate.Execute( onEvent5 );
		current = null;
	}
	public void Event6()
	{
		current = this;
		EventDelegate.Execute( onEvent6 );
		current = null;
	}
	public void Event7()
	{
		current = this;
		EventDelegate.Execute( onEvent7 );
		current = null;
	}
	public void Event8()
	{
		current = this;
		EventDelegate.Execute( onEvent8 );
		current = null;
	}
	public void Event9()
	{
		current = this;
		EventDelegate.Execute( onEvent9 );
		current = null;
	}
	public void Event10()
	{
		current = this;
		EventDelegate.Execute( onEvent10 );
		current = null;
	}
}
