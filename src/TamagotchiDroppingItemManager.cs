/*
 * Spawns pooled items into lanes just past a screen edge and moves them across the play area as
 * UpdateDroppingItem is given distance. Each item type adds up distance toward its dropping
 * frequency. When the frequency is reached, the type rolls its possibility for one or more lanes
 * and either reuses an idle ItemInfo slot or clones the prefab under the gameplay root. Working
 * items move forward by the distance and drift sideways toward the player's coordinate on the
 * cross axis. They are parked far away with their collider off once they pass the far edge or
 * DestroyItem names them, and each change to an ItemInfo copy is written back into its list slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class TamagotchiDroppingItemManager : MonoBehaviour
{
    public enum EItemMovementType
    {
        Up2Down,
        Down2Up,
        Right2Left,
        Left2Right,
        RandomDirection
    }

    public enum ESpawnType
    {
        RandomlyEveryWave,
        OneEveryWave
    }

    /// <summary>
    /// Settings for one item type; pixelMoved is runtime state that Unity does not serialize, and
    /// it carries distance between calls.
    /// </summary>
    [System.Serializable]
    public struct DroppingItem
    {
        public GameObject droppingPrefab;
        public float droppingPossibility;
        public float m_droppingForwardSpeedMultiplier;
        public float m_droppingSideSpeedMultiplier;
        public int m_droppingFrequency;
        public EItemMovementType m_movingDirection;
        public ESpawnType m_spawnType;
        [System.NonSerialized]
        public int pixelMoved;
    }

    /// <summary>
    /// Pool entry; IsWorking, rather than the GameObject's active flag, marks whether the item is
    /// in play, because idle items stay active and are only parked.
    /// </summary>
    public struct ItemInfo
    {
        public bool IsWorking;
        public GameObject item;
        public Collider collider;
        public EItemMovementType movingDirection;
    }

    private const int ScreenPixelHeight = 64;

    [SerializeField]
    private DroppingItem[] m_droppingItems;
    [SerializeField]
    private int m_numOfLanes;
    [SerializeField]
    private int m_screenWidthPixel;
    [SerializeField]
    private GameObject m_player;
    [SerializeField]
    private GameObject m_gamePlayRoot;

    /// <summary>
    /// World position where idle items are parked, far outside the play area.
    /// </summary>
    private Vector3 spareItemStorePosition = new Vector3(-100000, -100000, -100000);

    /// <summary>
    /// Lanes taken by RandomlyEveryWave spawns in the current call; the array is shared by all item
    /// types, so a later type stops at a lane that an earlier type already filled.
    /// </summary>
    private bool[] laneSpawnMark;

    private float m_laneWidth;

    List<List<ItemInfo>> m_droppingItemList = new List<List<ItemInfo>>();

    void Awake()
    {
        // For example, 64 pixels over 4 lanes gives lanes 16 pixels wide.
        m_laneWidth = (float)m_screenWidthPixel / (float)m_numOfLanes;

        laneSpawnMark = new bool[m_numOfLanes];
        
        for (int i = 0; i < m_droppingItems.Length; i++)
        {
            m_droppingItemList.Add(new List<ItemInfo>());
        }
        for (int i = 0; i < m_droppingItems.Length; i++)
        {
            m_droppingItems[i].droppingPrefab.SetActive(false);
        }
    }

    public void UpdateDroppingItem(int pixel)
    {
        pixel = Mathf.Abs(pixel);

        // Lane marks last for one call only.
        for (int i = 0; i < laneSpawnMark.Length; i++)
        {
            laneSpawnMark[i] = false;
        }

        for (int i = 0; i < m_droppingItems.Length; i++)
        {
            m_droppingItems[i].pixelMoved += pixel;

            //reach drop frequency
            if (m_droppingItems[i].pixelMoved >= m_droppingItems[i].m_droppingFrequency)
            {
                // An if rather than a loop allows at most one spawn per type per call, and the
                // surplus carries over; with frequency 10 and a step of 25, pixelMoved drops to
                // 15, so the next call spawns again.
                m_droppingItems[i].pixelMoved -= m_droppingItems[i].m_droppingFrequency;

                SpawnDroppingItem(i);
            }

            for (int j = 0; j < m_droppingItemList[i].Count; j++)
            {
                if (m_droppingItemList[i][j].IsWorking)
                {
                    if (m_droppingItemList[i][j].movingDirection == EItemMovementType.Up2Down || m_droppingItemList[i][j].movingDirection == EItemMovementType.Down2Up)
                    {
                        // Mathf.Sign returns 1 for zero, so an item already in line with the
                        // player still drifts in the positive direction.
                        float dir = Mathf.Sign(m_player.transform.localPosition.x - m_droppingItemList[i][j].item.transform.localPosition.x);

                        if (m_droppingItemList[i][j].movingDirection == EItemMovementType.Up2Down)
                            m_droppingItemList[i][j].item.transform.localPosition += new Vector3(dir * pixel * m_droppingItems[i].m_droppingSideSpeedMultiplier, -pixel * m_droppingItems[i].m_droppingForwardSpeedMultiplier, 0);
                        else
                            m_droppingItemList[i][j].item.transform.localPosition += new Vector3(dir * pixel * m_droppingItems[i].m_droppingSideSpeedMultiplier, pixel * m_droppingItems[i].m_droppingForwardSpeedMultiplier, 0);

                        // Items are parked at the same distance they spawn from: half the screen
                        // plus the type's frequency.
                        if (Mathf.Abs(m_droppingItemList[i][j].item.transform.localPosition.y) >= ScreenPixelHeight / 2f + m_droppingItems[i].m_droppingFrequency)
                            m_droppingItemList[i][j] = DisableItem(m_droppingItemList[i][j]);
                    }
                    else
                    {
                        float dir = Mathf.Sign(m_player.transform.localPosition.y - m_droppingItemList[i][j].item.transform.localPosition.y);

                        if (m_droppingItemList[i][j].movingDirection == EItemMovementType.Right2Left)
                            m_droppingItemList[i][j].item.transform.localPosition += new Vector3(-pixel * m_droppingItems[i].m_droppingForwardSpeedMultiplier, dir * pixel * m_droppingItems[i].m_droppingSideSpeedMultiplier, 0);
                        else
                            m_droppingItemList[i][j].item.transform.localPosition += new Vector3(pixel * m_droppingItems[i].m_droppingForwardSpeedMultiplier, dir * pixel * m_droppingItems[i].m_droppingSideSpeedMultiplier, 0);

                        if (Mathf.Abs(m_droppingItemList[i][j].item.transform.localPosition.x) >= ScreenPixelHeight / 2f + m_droppingItems[i].m_droppingFrequency)
                            m_droppingItemList[i][j] = DisableItem(m_droppingItemList[i][j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parks every pooled item; each type's pixelMoved is left as it is.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < m_droppingItems.Length; i++)
        {
            for (int j = 0; j < m_droppingItemList[i].Count; j++)
            {
                m_droppingItemList[i][j] = DisableItem(m_droppingItemList[i][j]);
            }
        }
    }

    private void SpawnDroppingItem(int index)
    {
        if (m_droppingItems[index].m_spawnType == ESpawnType.RandomlyEveryWave)
        {
            int numSpawner = 0;
            for (int i = 0; i < m_numOfLanes; i++)
            {
                // Stopping at one fewer than the lane count keeps at least one lane empty, so 4
                // lanes give at most 3 items; the loop also ends at the first lane already marked,
                // which skips all lanes after it.
                if (numSpawner >= m_numOfLanes - 1 || laneSpawnMark[i])
                {
                    break;
                }
                if (SpawnItemInLane(index, i))
                {
                    numSpawner ++;
                    laneSpawnMark[i] = true;
                }
            }
        }
        else if (m_droppingItems[index].m_spawnType == ESpawnType.OneEveryWave)
        {
            // Picks any lane from 0 to the lane count minus one, and neither checks nor sets the
            // lane marks.
            SpawnItemInLane(index, Random.Range(0, m_numOfLanes));
        }
    }

    private bool SpawnItemInLane(int index, int laneIndex)
    {
        // With a possibility of 1 this always spawns, and with 0 it spawns only when Random.value
        // is exactly 0.
        if (Random.value <= m_droppingItems[index].droppingPossibility)
        {
            int spawnIndex = -1;
            for (int j = 0; j < m_droppingItemList[index].Count; j++)
            {
                if (!m_droppingItemList[index][j].IsWorking)
                {
                    spawnIndex = j;
                    break;
                }
            }
            if (spawnIndex == -1)
            {
                GameObject go = GameObject.Instantiate(m_droppingItems[index].droppingPrefab) as GameObject;
                go.transform.parent = m_gamePlayRoot.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.SetActive(true);
                
                ItemInfo info;
                // A new entry starts with IsWorking false and is switched on below, like a reused
                // entry.
                info = new ItemInfo();
                info.item = go;
                info.collider = go.GetComponent<Collider>();
                info.movingDirection = m_droppingItems[index].m_movingDirection;

                m_droppingItemList[index].Add(info);

                spawnIndex = m_droppingItemList[index].Count - 1;
            }

            ItemInfo itemInfo = m_droppingItemList[index][spawnIndex];
            itemInfo.IsWorking = true;
            if (itemInfo.collider != null)
                itemInfo.collider.enabled = true;

            if (m_droppingItems[index].m_movingDirection == EItemMovementType.RandomDirection)
            {
                // The integer range 0 to 3 covers only the four fixed directions, never
                // RandomDirection; an entry of a fixed type keeps the direction it was given when
                // created.
                itemInfo.movingDirection = (EItemMovementType)Random.Range(0, 4);
            }
            switch (itemInfo.movingDirection)
            {
                case EItemMovementType.Up2Down:
                    // The lane centre relative to the screen middle; with width 64 and 4 lanes,
                    // lane 0 sits at -24 and lane 3 at 24.
                    itemInfo.item.transform.localPosition = new Vector3(laneIndex * m_laneWidth + m_laneWidth / 2f - m_screenWidthPixel / 2f, ScreenPixelHeight/2f + m_droppingItems[index].m_droppingFrequency, 0);
                    break;
                case EItemMovementType.Down2Up:
                    itemInfo.item.transform.localPosition = new Vector3(laneIndex * m_laneWidth + m_laneWidth / 2f - m_screenWidthPixel / 2f, -(ScreenPixelHeight/2f + m_droppingItems[index].m_droppingFrequency), 0);
                    break;
                case EItemMovementType.Right2Left:
                    itemInfo.item.transform.localPosition = new Vector3(ScreenPixelHeight/2f + m_droppingItems[index].m_droppingFrequency, laneIndex * m_laneWidth + m_laneWidth / 2f - m_screenWidthPixel / 2f, 0);
                    break;
                case EItemMovementType.Left2Right:
                    itemInfo.item.transform.localPosition = new Vector3(-(ScreenPixelHeight/2f + m_droppingItems[index].m_droppingFrequency), laneIndex * m_laneWidth + m_laneWidth / 2f - m_screenWidthPixel / 2f, 0);
                    break;
            }

            // Writes the modified struct copy back into the pool, or the spawn would be lost.
            m_droppingItemList[index][spawnIndex] = itemInfo;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a changed copy that the caller must store back; the item moves in world space and
    /// its GameObject stays active.
    /// </summary>
    private ItemInfo DisableItem(ItemInfo info)
    {
        info.IsWorking = false;
        if (info.collider != null)
            info.collider.enabled = false;
        info.item.transform.position = spareItemStorePosition;

        return info;
    }

    /// <summary>
    /// Compares by reference and parks only the first match, then leaves both loops; an object that
    /// is not in any pool is ignored.
    /// </summary>
    public void DestroyItem(GameObject item)
    {
        bool hasFound = false;
        for (int i = 0; i < m_droppingItems.Length; i++)
        {
            for (int j = 0; j < m_droppingItemList[i].Count; j++)
            {
                if (m_droppingItemList[i][j].item == item)
                {
                    m_droppingItemList[i][j] = DisableItem(m_droppingItemList[i][j]);
                    hasFound = true;
                    break;
                }
            }
            if (hasFound)
            {
                break;
            }
        }
    }
}
