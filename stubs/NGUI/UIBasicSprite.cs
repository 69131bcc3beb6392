// Stand-in for the NGUI library: UIBasicSprite, the base of sprites and textures.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	public Type type = Type.Simple;
	public Flip flip = Flip.Nothing;

	[SerializeField]
	private float m_fillAmount = 1f;

	/// <summary>
	/// How much of a Filled sprite shows, from 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}
