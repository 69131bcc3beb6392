using UnityEngine;

/// <summary>
/// A path an enemy flies in screen space: nodes in screen fractions (0 to 1), each with the speed
/// (pixels per second) of the leg that starts at it and the longest time that leg may take.
/// EnemyAI walks screenSpacePathIndex along the nodes in the way screenSpacePathBehaviour says
/// (Once, Loop or PingPong). Every enemy keeps its own clone, so progress is never shared.
/// </summary>
[System.Serializable]
public class ScreenSpacePattern
{
    [System.Serializable]
    public class ScreenNode
    {
        public Vector2 screenPos;
        public float speed = 100f;
        public float timeToNextNode = 1f;
    }

    public ScreenNode[] screenNodes = new ScreenNode[0];
    public UITweener.Style screenSpacePathBehaviour = UITweener.Style.Once;

    /// <summary>
    /// Progress along the path, counted in legs; EnemyAI maps it onto a node index.
    /// </summary>
    [HideInInspector]
    public int screenSpacePathIndex;
    /// <summary>
    /// Seconds spent on the current leg.
    /// </summary>
    [HideInInspector]
    public float passedTime;

    /// <summary>
    /// A copy with its own nodes and fresh progress.
    /// </summary>
    public ScreenSpacePattern makeClone()
    {
        return makeClone(Vector2.zero, 1f);
    }

    /// <summary>
    /// A copy moved by offset (screen fractions) and flown speedMultiplier times as fast; each
    /// leg's time limit shrinks by the same factor. A multiplier of 0 (unset) counts as 1.
    /// </summary>
    public ScreenSpacePattern makeClone(Vector2 offset, float speedMultiplier)
    {
        if (speedMultiplier == 0f)
        {
            speedMultiplier = 1f;
        }

        ScreenSpacePattern clone = new ScreenSpacePattern();
        clone.screenSpacePathBehaviour = screenSpacePathBehaviour;
        clone.screenNodes = new ScreenNode[screenNodes.Length];
        for (int i = 0; i < screenNodes.Length; ++i)
        {
            clone.screenNodes[i] = new ScreenNode();
            clone.screenNodes[i].screenPos = screenNodes[i].screenPos + offset;
            clone.screenNodes[i].speed = screenNodes[i].speed * speedMultiplier;
            clone.screenNodes[i].timeToNextNode = screenNodes[i].timeToNextNode / speedMultiplier;
        }
        return clone;
    }
}
