using UnityEngine;

/// <summary>
/// Releases the object back to its pool once it has been enabled for longer than lifetime seconds.
/// </summary>
public class Despawn : MonoBehaviour {
	public PooledObject pooledObject;
	//deactivates object after a certain time without gamemanager 
	public float lifetime = 2;
	private float time;

    /// <summary>
    /// The timer restarts on each activation, so a reused instance gets its full lifetime again.
    /// </summary>
    private void OnEnable() {
        time = 0;
    }

    void Update () {
        time += Time.deltaTime;
		if (time>lifetime){
			pooledObject.ReleaseInstance();
		}
	}


   


}
