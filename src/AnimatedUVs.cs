using UnityEngine;

/// <summary>
/// Scrolls one material's texture offset by a fixed step, frameFrequency times per second.
/// </summary>
public class AnimatedUVs : MonoBehaviour {
	[SerializeField] string textureName = "_MainTex";
	[SerializeField] int materialIndex;
	[SerializeField] int frameFrequency = 10;
	[SerializeField] Vector2 frameOffset = Vector2.zero;

	public Vector2 CurrentOffset {
		get { return uvOffset;}
		set { uvOffset = value; }
	}
	Vector2 uvOffset = Vector2.zero;
	
	// How long until we should next update the frame.
	float timeToNextUpdate;

	// We're going to need a reference to the renderer when changing the material.
	Renderer m_renderer;
	// Need a reference to the mateiral so that we soon don't have to
	// search the materials array looking for a matching shader.
	Material m_material;

	void Awake() {
		m_renderer = GetComponent<Renderer>();
		// This is why the material index is useful - we are choosing one we
		// know will be using the shader we want to change the texture offset on.
		m_material = m_renderer.materials[materialIndex];
	}
	
	void LateUpdate () {
		// Count down to our next update point.
		timeToNextUpdate -= Time.deltaTime;
		
		// Time to update?
		if (timeToNextUpdate < 0) {
			// Reset timer.
			timeToNextUpdate = 1.0f / frameFrequency;
			
			// Offset the texture that we're changing.
			uvOffset += frameOffset;
			
			// Check whether the model is visible before changing the material, if its not visible then
			// it is considered has having changed - causing an extra set batches to be created.
			if (m_renderer.enabled) {
				
				// Change the mateiral's texture offset.
				m_material.SetTextureOffset(textureName, uvOffset);
			}			
		}
	}
}
