/*
 * Each time the object is enabled, picks a random entry from strings, optionally localizes it as a
 * key, and writes it to whichever of the label and text mesh are assigned.
 */
using UnityEngine;

public class RandomTextString : MonoBehaviour {

	[SerializeField] public UILabel label;
	[SerializeField] public TextMesh textMesh;
	[SerializeField] public string[] strings = new string[0];
	[SerializeField] public bool localize;

	void OnEnable () {
		string str = strings[Random.Range(0, strings.Length)];

		if (localize)
			str = Localization.Get(str);

		if (label != null) label.text = str;
		if (textMesh != null) textMesh.text = str;
	}
}
