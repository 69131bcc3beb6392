// Stand-in for the NGUI library: the AnimationOrTween direction a tween plays in.

namespace AnimationOrTween
{
	/// <summary>
	/// Which way a tween runs: Forward moves its factor from 0 to 1, Reverse from 1 to 0.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}
