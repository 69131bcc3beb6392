/*
 * Removes this component on its first Start; nothing shown reads newScale.
 */
using UnityEngine;

public class PlatformBuildResizer : MonoBehaviour 
{
	public Vector3 newScale = new Vector3(1.0f, 1.0f, 1.0f);

	void Start()
	{
		Destroy(this);
	}
}
