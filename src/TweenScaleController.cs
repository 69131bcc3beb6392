/*
 * Copies the inspector settings into the renderer's material once in Start, where
 * Renderer.material gives this object its own material instance; later field changes are not sent
 * to the shader.
 */
using UnityEngine;

public class TweenScaleController : MonoBehaviour
{
	public bool pingpong;
	public Vector3 StartState = new Vector3(1.0f, 1.0f, 1.0f);
	public Vector3 EndState = new Vector3(0.0f, 0.0f, 1.0f);
	public float Rate = 1.0f;
	[Range(0.0f, 3.14f)]
	public float CycleOffset;
	void Start() 
	{
		var r = GetComponent<Renderer>();
		r.material.SetFloat("_Rate", Rate);
		r.material.SetVector("_From", new Vector4(StartState.x, StartState.y, StartState.z));
		r.material.SetVector("_To", new Vector4(EndState.x, EndState.y, EndState.z));
		// The two flags are always set opposite: pingpong off gives 1 and 0, on gives 0 and 1.
		if (!pingpong)
		{
			r.material.SetInt("_BoolVal1", 1);
			r.material.SetInt("_BoolVal2", 0);
		}
		else
		{
			r.material.SetInt("_BoolVal1", 0);
			r.material.SetInt("_BoolVal2", 1);
		}
		r.material.SetFloat("_CycleOffset", CycleOffset);
	}
}
