/*
 * Reports trigger contacts of a falling item to the minigame manager, with the call chosen by item
 * type. Enemies report either a bullet hit or a player hit. Collectible kinds award Score when the
 * player touches them, and food, drink and entertainment items also make a matching extra call.
 * Environment items have no branch, so their contacts are ignored.
 */
using UnityEngine;

public class TamagotchiMinigame_DroppingItem : MonoBehaviour
{
  public enum ItemType
  {
    Enemy,
    ToBeCollected,
    Environment,
    Food,
    Drink,
    Entertainment,
    RandomSupplys
  }

  [SerializeField] private TamagotchiMinigameBase m_minigameManager;
  [SerializeField] public ItemType itemType;
  [SerializeField] public float Score = 10f;

  /// <summary>
  /// Makes any attached Rigidbody kinematic so physics forces never move the item, while its
  /// trigger still fires.
  /// </summary>
  void Awake()
  {
    Rigidbody rb = GetComponent<Rigidbody>();
    if(rb != null)
    {
      rb.isKinematic = true;
    }
  }

  void OnTriggerEnter(Collider col)
  {
    if(itemType == ItemType.Enemy)
    {
      if(col.CompareTag("Bullet"))
      {
        m_minigameManager.EnemyHitByBullet(col.gameObject, gameObject, Score);
      }
      else if(col.CompareTag("Player"))
      {
        m_minigameManager.EnemyHitPlayer(gameObject);
      }
    }
    else if(itemType == ItemType.ToBeCollected)
    {
      if(col.CompareTag("Player"))
      {
        m_minigameManager.ItemCollected(gameObject, Score);
      }
    }
    else if(itemType == ItemType.Food)
    {
      if(col.CompareTag("Player"))
      {
        m_minigameManager.ItemCollected(gameObject, Score);
        m_minigameManager.FoodCollected();
      }
    }
    else if(itemType == ItemType.Drink)
    {
      if(col.CompareTag("Player"))
      {
        m_minigameManager.ItemCollected(gameObject, Score);
        m_minigameManager.DrinkCollected();
      }
    }
    else if(itemType == ItemType.Entertainment)
    {
      if(col.CompareTag("Player"))
      {
        m_minigameManager.ItemCollected(gameObject, Score);
        m_minigameManager.EntertainmentCollected();
      }
    }
    else if(itemType == ItemType.RandomSupplys)
    {
      if(col.CompareTag("Player"))
      {
        m_minigameManager.ItemCollected(gameObject, Score);
        // Random.Range with int arguments excludes the upper bound, so this picks 0, 1 or 2, one
        // case for each of the three supply kinds.
        switch(Random.Range(0, 3))
        {
          case 0:
            m_minigameManager.FoodCollected();
            break;
          case 1:
            m_minigameManager.DrinkCollected();
            break;
          case 2:
            m_minigameManager.EntertainmentCollected();
            break;
        }
      }
    }
  }
}
