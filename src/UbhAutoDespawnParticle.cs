/*
 * Destroys its own GameObject once the required ParticleSystem, children included, has no live
 * particles left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class UbhAutoDespawnParticle : UbhMonoBehaviour {
	void OnEnable() {
		StartCoroutine(CheckIfAliveCoroutine());
	}
	

    IEnumerator CheckIfAliveCoroutine() {
		ParticleSystem pSystem = GetComponent<ParticleSystem>();
		
		while(true) {
            // Checked once a second from each enable, so removal can lag the last particle by up
            // to a second.
            yield return new WaitForSeconds(1.0f);

            if (!pSystem.IsAlive(true)) {
				Destroy(gameObject);
			}
		}
	}
}
