using UnityEngine;
using System.Collections;

//WFX Demo script
[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour 
{
	/// <summary>
	/// Seconds between toggles; every toggle waits at least one frame, even when this is zero.
	/// </summary>
	public float time = 0.05f;
	float timer;

	void Start() { timer = time; StartCoroutine("Flicker"); }

	// Flicker the light source on and off constantly
	IEnumerator Flicker()
	{
        while (true) 
		{
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;

            do
            {
                timer -= Time.deltaTime;
                yield return null;
            } while (timer > 0);

            timer = time;
        }
	}
}
