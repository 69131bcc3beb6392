/*
 * Loads icon prefabs from a fixed resource folder, shows one child object per level (the level
 * counts from 1), and scales itself to fit over an NGUI sprite.
 */
using UnityEngine;

public class AnimatedIcon : MonoBehaviour
{
	const string animatedIconDir = "AnimatedIconPrefabs/";

	public static AnimatedIcon LoadFromResources(string prefabName)
	{
		AnimatedIcon animatedIcon = Resources.Load<AnimatedIcon>(animatedIconDir + prefabName);
		return animatedIcon;
	}

	[SerializeField] GameObject[] m_levels;

	[ContextMenuItem("Set Level","SetLevel")]
	[SerializeField] int m_level = 1;		//1 based
	public int Level
	{
		get{ return m_level; }
		set 
		{
			// The value is clamped to 1 through the child count, so exactly one child stays
			// active; with three children, setting 5 stores 3.
			m_level = Mathf.Clamp(value, 1, m_levels.Length);
			for (int i=0; i<m_levels.Length; ++i)
			{
				m_levels[i].SetActive(i+1 == m_level);
			}
		}
	}

	public void SetToReference(UISprite referenceSprite)
	{
		Vector2 referenceSpriteSize = referenceSprite.localSize;
		UISprite[] childSprites = GetComponentsInChildren<UISprite>(true);
		// Scale comes from the first child sprite found, so a 100x50 reference over a 50x50 child
		// gives scale (2, 1, 1).
		transform.localScale = new Vector3(referenceSpriteSize.x/childSprites[0].localSize.x, referenceSpriteSize.y/childSprites[0].localSize.y, 1);

		//adjust sprite depth, cuz i'm not sure if we are using the  same atlas sprite as the the parent
		for (int i=0; i<childSprites.Length; ++i)
		{
			childSprites[i].depth += referenceSprite.depth;
		}
	}
}
