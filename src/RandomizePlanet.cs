/*
 * Gives a planet a one-time random look and name: Randomize picks textures and colours, whether
 * and how the atmosphere shows, a uniform size and a name with a UI label, then in play mode
 * applies the look through Reset. During gameplay Update turns the shadow to the direction of the
 * sun set by SetSun and keeps the label over the planet on screen.
 */
using UnityEngine;

public class RandomizePlanet : MonoBehaviour 
{
	[SerializeField]
	private float maxSize;
	[SerializeField]
	private float minSize;

	[SerializeField]
	private float maxTextureTilingSize;
	[SerializeField]
	private float minTextureTilingSize;

	#region Color and Texture
	[SerializeField]
	private Texture[] surfaceTextureArray;
	[SerializeField]
	private Texture[] continentTextureArray;
	[SerializeField]
	private Texture[] cloudTextureArray;

	[SerializeField]
	private Color[] surfaceColorArray;
	[SerializeField]
	private Color[] continentColorArray;
	[SerializeField]
	private Color[] cloudColorArray;


	private int surfaceTextureIndex = 0;
	private int continentTextureIndex = 0;
	private int cloudTextureIndex = 0;
	
	private Color surfaceColor = Color.white;
	private Color continentColor = Color.white;
	private Color cloudColor = Color.white;
	#endregion

	[SerializeField]
	private Renderer atmosphereRender = null;

	[SerializeField]
	private float atmosphereAppearPossibility = 0.5f;
	[SerializeField]
	private float atmosphereRotatePossibility = 0.2f;

	[SerializeField]
	private GameObject shadow = null;

	private GameObject sun = null;

	[SerializeField]
	private RandomNameGenerator nameGenerator = null;
	[SerializeField]
	private GameObject nameLabelPrefab = null;
	private UILabel m_nameLabel = null;

	private Renderer m_renderer = null;
	private bool randomised = false;
	private bool hasShield = false;
	private bool shieldScaled = false;

	/// <summary>
	/// Also Unity's editor Reset callback; applies the stored indices and colours to the renderer's
	/// material and re-rolls continent and cloud tiling on every call.
	/// </summary>
	void Reset () 
	{
		if (m_renderer == null)
		{
			m_renderer = GetComponent<Renderer>();
		}

		// Bounds checks skip a texture array that is empty or does not hold the stored index,
		// leaving that slot unchanged.
		if ((surfaceTextureIndex >= 0) && (surfaceTextureIndex < surfaceTextureArray.Length))
		{
			m_renderer.material.SetTexture("_SurfaceTex", surfaceTextureArray[surfaceTextureIndex]);
		}
		if ((continentTextureIndex >= 0) && (continentTextureIndex < continentTextureArray.Length))
		{
			m_renderer.material.SetTexture("_ContinentTex", continentTextureArray[continentTextureIndex]);
		}
		if ((cloudTextureIndex >= 0) && (cloudTextureIndex < cloudTextureArray.Length))
		{
			m_renderer.material.SetTexture ("_CloudTex", cloudTextureArray[cloudTextureIndex]);
		}
		
		m_renderer.material.SetColor("_SurfaceColor", surfaceColor);
		m_renderer.material.SetColor("_ContinentColor", continentColor);
		m_renderer.material.SetColor("_CloudColor", cloudColor);
		
		if (atmosphereRender != null)
		{
			// The atmosphere takes the surface colour so its tint matches the planet.
			atmosphereRender.material.SetColor("_Color", surfaceColor);
			atmosphereRender.material.SetColor("_TintColor", surfaceColor);
		}
		
		m_renderer.material.SetTextureScale("_ContinentTex", new Vector2(Random.Range(minTextureTilingSize, maxTextureTilingSize), Random.Range(minTextureTilingSize, maxTextureTilingSize)));
		m_renderer.material.SetTextureScale("_CloudTex", new Vector2(Random.Range(minTextureTilingSize, maxTextureTilingSize), Random.Range(minTextureTilingSize, maxTextureTilingSize)));
	}

	public void Randomize() 
	{
		// Only the first call has any effect.
		if(randomised)
		{
			return;
		}
		else
		{
			randomised = true;
		}
		
		surfaceTextureIndex = Mathf.FloorToInt (Random.Range (0.0f, (float) surfaceTextureArray.Length));
		continentTextureIndex = Mathf.FloorToInt (Random.Range (0.0f, (float) continentTextureArray.Length));
		cloudTextureIndex = Mathf.FloorToInt (Random.Range (0.0f, (float) cloudTextureArray.Length));
		
		surfaceColor = surfaceColorArray[Mathf.FloorToInt (Random.Range(0.0f, (float) surfaceColorArray.Length))];
		continentColor = continentColorArray[Mathf.FloorToInt (Random.Range(0.0f, (float) continentColorArray.Length))];
		cloudColor = cloudColorArray[Mathf.FloorToInt (Random.Range(0.0f, (float) cloudColorArray.Length))];

		// atmosphere appear or not
		if (atmosphereRender != null)
		{
			float appear = Random.Range (0.0f, 1.0f);
			// The atmosphere shows with roughly atmosphereAppearPossibility chance, 0.5 by
			// default; otherwise it is deactivated.
			if (appear <= atmosphereAppearPossibility)
			{
				atmosphereRender.gameObject.SetActive(true);
				
				float rot = Random.Range(0.0f, 1.0f);
				if(rot <= atmosphereRotatePossibility)
				{
					// Pow(-1, random integer) is +1 or -1 by parity, so the tilt is ±45 degrees
					// about x and ±30 to 79 about y; without this roll the atmosphere keeps its
					// rotation.
					atmosphereRender.transform.localRotation = Quaternion.Euler(new Vector3( Mathf.Pow(-1.0f, Random.Range(-100, 100)) * 45.0f
					                                                                        , Mathf.Pow(-1.0f, Random.Range(-100, 100)) * Random.Range(30, 80),0.0f));
				}
			}
			else
			{
				atmosphereRender.gameObject.SetActive(false);
			}
		}

		float size = Random.Range(minSize, maxSize);
		transform.localScale = new Vector3(size, size, size);

		if (nameGenerator != null && GenericUIManager.Exists)
		{
			gameObject.name = nameGenerator.ApplyChange();

			// The label is parented under the UI's gameplay menu root, not the planet, so
			// OnEnable, OnDisable and UpdateNameLabel keep it in step with the planet.
			if (m_nameLabel == null)
			{
				GameObject obj = (GameObject)Instantiate(nameLabelPrefab);
				obj.transform.parent = GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform;
				obj.transform.localPosition = Vector3.one;
				m_nameLabel = obj.GetComponent<UILabel>();
				m_nameLabel.transform.localScale = Vector3.one;
			}

			m_nameLabel.text = gameObject.name;
			UpdateNameLabel();
		}

		// Material changes are applied only in play mode.
		if (Application.isPlaying)
		{
			Reset();
		}
	}

	public void SetSun(GameObject _sun)
	{
		sun = _sun;
	}

	void Update()
	{
		// Shadow and label only follow the planet during gameplay.
		if (MainGameController.State != MainGameController.EState.GamePlay)
		{
			return;
		}

		UpdateShadow();
		UpdateNameLabel();
	}

	private void UpdateShadow()
	{
		// With no sun set, the shadow keeps its rotation.
		if (sun != null)
		{
			// Angle gives only 0 to 180 degrees; the cross with (1,0) has z equal to minus the
			// direction's y, so a sun below maps to 360 minus the angle. Example: direction (0,-1)
			// gives 90, then 270.
			Vector3 vDir = (sun.transform.position - transform.position).normalized;
			Vector2 posDir = vDir;
			
			Vector2 vBaseDir = new Vector2(1f, 0f);
			float angle = Vector2.Angle(posDir, vBaseDir);
			
			Vector3 cross = Vector3.Cross(posDir, vBaseDir);
			if (cross.z > 0f)
			{
				angle = 360f - angle;
			}
			
			shadow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}

	private void UpdateNameLabel()
	{
		if (m_nameLabel != null && nameGenerator != null)
		{
			// Projects the planet to the player camera's screen, then back into the UI camera's
			// world, with z flattened to the UI plane.
			Vector3 screenPos = PlayerCamera.GetCamera().WorldToScreenPoint(nameGenerator.transform.position);
			Vector3 worldPos = GenericUIManager.UICamera.ScreenToWorldPoint(screenPos);
			worldPos.z = 0f;
			m_nameLabel.transform.position = worldPos;
		}
	}

	void OnDisable()
	{
		// The label is not a child, so it is hidden and shown here to match the planet's active
		// state.
		if (m_nameLabel != null)
		{
			m_nameLabel.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		if (m_nameLabel != null)
		{
			m_nameLabel.gameObject.SetActive(true);
		}
	}

	public Color GetCloudColour()
	{
		return cloudColor;
	}

	public Renderer GetAtmosphereRenderer()
	{
		return atmosphereRender;
	}
}
