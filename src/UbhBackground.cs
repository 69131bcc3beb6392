/*
 * Scrolls the texture vertically over time and, when a UbhManager in the scene asks for scaling,
 * stretches the object to span the main camera's view.
 */
using UnityEngine;

public class UbhBackground : UbhMonoBehaviour {
	const string TEX_OFFSET_PROPERTY = "_MainTex";
	
	[SerializeField]
	private float _Speed = 0.1f;
	private Vector2 _Offset = Vector2.zero;
	
	void Start() {
		UbhManager UbhManager = FindObjectOfType<UbhManager>();
		if(UbhManager != null && UbhManager._ScaleToFit) {
			Vector2 bounds = Camera.main.ViewportToWorldPoint(new Vector2(1.0f, 1.0f));
			Vector2 scale = bounds * 2.0f;
			transform.localScale = scale;
		}
	}
	
	void Update() {
		// Wraps into 0..1; at the default speed of 0.1 the texture repeats every ten seconds.
		float yPos = Mathf.Repeat(Time.time * _Speed, 1.0f);
		_Offset.x = 0.0f;
		_Offset.y = yPos;
		
		renderer.sharedMaterial.SetTextureOffset(TEX_OFFSET_PROPERTY, _Offset);
	}
}
