/*
 * At startup, replaces the hue, saturation and brightness of each listed renderer's material color
 * with values derived from the three fields.
 */
using UnityEngine;

public class ChangeHueSaturate : MonoBehaviour {

	public Renderer[] renderers;
	public float hueValue;
	public float saturatedValue;
	public float brightnessValue;

	void Awake () {
		for(int i =0;i<renderers.Length;i++)
		{
			HSBColor hsbColor = new HSBColor(renderers[i].material.color);
			// Inputs map linearly, e.g. hueValue 0 gives h 0.5, saturatedValue 0 gives s 1.
			hsbColor.h = (hueValue + 180.0f) / 360f;
			hsbColor.s = (saturatedValue + 100.0f) / 100f;
			hsbColor.b = (brightnessValue + 100.0f) / 100f;
			renderers[i].material.color = hsbColor.ToColor();
		}
	}
}
