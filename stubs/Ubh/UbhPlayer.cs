// Stand-in for the Uni Bullet Hell package: UbhPlayer, the demo player ship the credit-game bullets
// test against. Written from the project's callers.
using UnityEngine;

/// <summary>
/// Player the bullet controller hits with credit-game bullets: its box is playerCollider's size
/// around its position.
/// </summary>
public class UbhPlayer : UbhMonoBehaviour
{
    public BoxCollider2D playerCollider;

    /// <summary>
    /// A hit takes the player out of the game.
    /// </summary>
    public void GetHit()
    {
        gameObject.SetActive(false);
    }
}
