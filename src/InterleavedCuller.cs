/*
 * Turns the targets on for only every modulus-th culler enabled within the same group. A static
 * counter for each group counts every enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterleavedCuller : MonoBehaviour {
	public static Dictionary<string, int> cullCounter = new Dictionary<string, int>();

	public string group;
	public int modulus;

	public MonoBehaviour[] targets;

	void OnEnable(){

		if(!cullCounter.ContainsKey(group)){
			cullCounter.Add(group, 0);
		}
		int count = cullCounter[group]++;

		// With modulus 3, counts 0, 3 and 6 turn the targets on and all other counts turn them
		// off.
		UpdateTargets(count%modulus == 0);
	}

	void UpdateTargets(bool on){
		for(int i = 0; i < targets.Length; i++){
			targets[i].enabled = on;
		}
	}
}
