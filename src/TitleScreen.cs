/*
 * Adds a TweenPosition to the ship in Awake; ToHyperSpace plays a landing sound and starts a
 * coroutine that tweens the ship 20 units along its forward over two seconds, then calls onFinish.
 * m_isWorking blocks overlapping runs and is reset whenever the component is enabled.
 */
using UnityEngine;
using System.Collections;


public class TitleScreen : MonoBehaviour 
{
	[SerializeField]
	private GameObject ship;

	private bool 		shouldMove;
	private TweenPosition 	m_tweenPosition;
	private bool		m_isWorking;

	void Awake () 
	{
		m_tweenPosition =  ship.AddComponent<TweenPosition>();
		m_tweenPosition.enabled = false;
	}

	void OnEnable()
	{
		m_isWorking = false;
	}
	

	public void ToHyperSpace(System.Action onUpdate, System.Action onFinish)
	{
		if( m_isWorking == false )
		{
			SoundManager.Play2DSound( SoundManager.GetAudioByName( "Planet_Landing" ).audioClip );
			StartCoroutine( Hyperspace ( onUpdate, onFinish ) );
		}
	}



	IEnumerator Hyperspace(System.Action onUpdate, System.Action onFinish)
	{
		m_isWorking = true;

		if( m_tweenPosition )
		{
			m_tweenPosition.style = UITweener.Style.Once;
			// The tween starts from wherever the ship currently is, so repeated runs move it
			// further each time.
			m_tweenPosition.SetStartToCurrentValue();
			m_tweenPosition.duration = 2.0f; //TWO SECS
			m_tweenPosition.to = ship.transform.localPosition + ship.transform.forward * 20.0f;	
		    m_tweenPosition.ResetToBeginning() ;																					
			m_tweenPosition.enabled = true;
			// Waits the full tween length before reporting completion.
			yield return new WaitForSeconds(m_tweenPosition.duration);
		}

		if( onFinish != null )
		{
			onFinish();
		}

		// m_isWorking clears one frame after onFinish, so a call made inside onFinish is ignored.
		yield return null;
		m_isWorking = false;
	}
}
