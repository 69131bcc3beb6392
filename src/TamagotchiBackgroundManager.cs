/*
 * Scrolls pooled background layers across a 64-pixel play area in proportion to the distance
 * passed to UpdateBackground. Each layer adds up its scaled distance. Every time that total
 * crosses the layer's dropping frequency, it reuses an inactive piece or clones the prefab under
 * the gameplay root and places it just past the incoming edge with a sideways offset. It then
 * shifts all active pieces of the layer and switches off those that pass the far edge. Awake must
 * build the per-layer lists before calling Reset, because Reset walks those lists and then fills
 * the screen by calling UpdateBackground repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;

public class TamagotchiBackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Names the edge pieces enter from and the edge they leave by; the sideways spawn offset goes
    /// on the other axis.
    /// </summary>
    public enum EBackgroundMovementType
    {
        Up2Down,
        Down2Up,
        Right2Left,
        Left2Right
    }

    /// <summary>
    /// Inspector settings plus runtime state for one layer; because it is a struct held in an
    /// array, every write goes through m_backgrounds[i], since changes to a local copy would be
    /// lost.
    /// </summary>
    [System.Serializable]
    public struct BackgroundSettings
    {
        public GameObject backgroundPrefab;
        /// <summary>
        /// Scales the distance for this layer only, so 0.5 moves pieces half as far and spawns them
        /// half as often as a multiplier of 1.
        /// </summary>
        public float movingSpeedMultiplier;
        //continuous background will random change direction between -1 & 1 with a possibility on eack background dropping change
        //non-continuous background will drop on a random position every time it drops a new background
        public bool isContinuous;
        /// <summary>
        /// Sideways offsets stay within minus this value to plus this value; zero pins continuous
        /// layers to direction 0 so every piece lines up.
        /// </summary>
        public float backgroundMoveRange;
        // one background will drop one after counter is fullfilled with a flying speed
        public float backgroundDroppingFrequency;
        // possibility of the background direction change when a new one drops only when it's continuous
        public float backgroundDirectionChangePossibility;
        public EBackgroundMovementType movingDirection;
        /// <summary>
        /// Runtime state that Unity does not serialize; Reset clears it and sets the last spawn
        /// index to -1, which means no piece has been placed yet.
        /// </summary>
        [System.NonSerialized]
        public float m_backgroundMovedPixel;
        [System.NonSerialized]
        public int m_backgroundLastPixel;
        [System.NonSerialized]
        public int m_backgroundDirection;
        [System.NonSerialized]
        public int m_backgroundLastSpawnIndex;
    }

    /// <summary>
    /// Also used as the width for horizontal layers: pieces spawn and are switched off at half of
    /// it plus the layer's dropping frequency from the centre.
    /// </summary>
    private const int ScreenPixelHeight = 64;

    [SerializeField]
    private GameObject m_gamePlayRoot;
    [SerializeField]
    private BackgroundSettings[] m_backgrounds = new BackgroundSettings[0];

    /// <summary>
    /// One pool per layer, matched by index with m_backgrounds.
    /// </summary>
    private List<List<GameObject>> m_backgroundList = new List<List<GameObject>>();

    void Awake()
    {
        for (int i = 0; i < m_backgrounds.Length; i++)
        {
            m_backgroundList.Add(new List<GameObject>());
            // Hides the template so that only clones appear; clones are activated explicitly when
            // created.
            m_backgrounds[i].backgroundPrefab.SetActive(false);
        }

        Reset();
    }

    public void UpdateBackground(float pixel)
    {
        // Takes the magnitude, so a negative distance still scrolls forward.
        float disFromLastPosition = Mathf.Abs(pixel);

        for (int i = 0; i < m_backgrounds.Length; i++)
        {
            // Overwrites the parameter with this layer's scaled step, and the movement pass below
            // uses the same scaled value.
            pixel = disFromLastPosition * m_backgrounds[i].movingSpeedMultiplier;

            m_backgrounds[i].m_backgroundMovedPixel += pixel;

            // A while loop lets one large step spawn several pieces; for example, frequency 8 with
            // a scaled step of 20 spawns two pieces and carries 4 forward.
            while (m_backgrounds[i].m_backgroundMovedPixel >= m_backgrounds[i].backgroundDroppingFrequency)
            {
                m_backgrounds[i].m_backgroundMovedPixel -= m_backgrounds[i].backgroundDroppingFrequency;

                int spawnIndex = -1;
                // Reuses the first inactive piece in the pool and instantiates only when none is
                // free.
                for (int j = 0; j < m_backgroundList[i].Count; j++)
                {
                    if (!m_backgroundList[i][j].activeSelf)
                    {
                        spawnIndex = j;
                        break;
                    }
                }

                if (spawnIndex == -1)
                {
                    GameObject go = GameObject.Instantiate(m_backgrounds[i].backgroundPrefab) as GameObject;
                    go.transform.parent = m_gamePlayRoot.transform;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.SetActive(true);
                    m_backgroundList[i].Add(go);

                    spawnIndex = m_backgroundList[i].Count - 1;
                }

                m_backgroundList[i][spawnIndex].SetActive(true);

                int spawnPosition;
                if (m_backgrounds[i].isContinuous)
                {
                    // The sign of a random value in [-1,1] plus half the current direction gives a
                    // biased turn; with direction +1 the sum lies in [-0.5,1.5], so it stays +1
                    // about three times in four, and from 0 it goes either way evenly.
                    if (Random.value < m_backgrounds[i].backgroundDirectionChangePossibility)
                    {
                        if (m_backgrounds[i].backgroundMoveRange == 0)
                            m_backgrounds[i].m_backgroundDirection = 0;
                        else
                            m_backgrounds[i].m_backgroundDirection = (int)Mathf.Sign(Random.Range(-1f, 1f) + 0.5f * m_backgrounds[i].m_backgroundDirection);
                    }

                    // Walks one pixel per spawn and bounces at the limits; with range 3, last 3
                    // and direction +1, the candidate 4 is out of range, so the direction flips
                    // and the spawn lands at 2.
                    spawnPosition = m_backgrounds[i].m_backgroundLastPixel + m_backgrounds[i].m_backgroundDirection;
                    if (spawnPosition > m_backgrounds[i].backgroundMoveRange || spawnPosition < -m_backgrounds[i].backgroundMoveRange)
                    {
                        m_backgrounds[i].m_backgroundDirection = -m_backgrounds[i].m_backgroundDirection;
                        spawnPosition = m_backgrounds[i].m_backgroundLastPixel + m_backgrounds[i].m_backgroundDirection;
                    }
                }
                else
                {
                    // Truncating the float toward zero makes every value in (-1,1) become 0, so a
                    // centred offset is about twice as likely as any other.
                    spawnPosition = (int)Random.Range(-m_backgrounds[i].backgroundMoveRange, m_backgrounds[i].backgroundMoveRange);
                }

                m_backgrounds[i].m_backgroundLastPixel = spawnPosition;
                switch (m_backgrounds[i].movingDirection)
                {
                    case EBackgroundMovementType.Up2Down:
                        // The first piece after Reset starts at the edge; later pieces go one
                        // frequency beyond the last spawned piece, which keeps the spacing even
                        // when one call spawns several.
                        if (m_backgrounds[i].m_backgroundLastSpawnIndex == -1)
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(spawnPosition, ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency, 0);
                        else
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(spawnPosition, m_backgroundList[i][m_backgrounds[i].m_backgroundLastSpawnIndex].transform.localPosition.y + m_backgrounds[i].backgroundDroppingFrequency, 0);
                        break;
                    case EBackgroundMovementType.Down2Up:
                        if (m_backgrounds[i].m_backgroundLastSpawnIndex == -1)
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(spawnPosition, -(ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency), 0);
                        else
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(spawnPosition, m_backgroundList[i][m_backgrounds[i].m_backgroundLastSpawnIndex].transform.localPosition.y - m_backgrounds[i].backgroundDroppingFrequency, 0);
                        break;
                    // Horizontal layers use the same edge distance on the x axis and put the
                    // sideways offset on y.
                    case EBackgroundMovementType.Left2Right:
                        if (m_backgrounds[i].m_backgroundLastSpawnIndex == -1)
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(-(ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency), spawnPosition, 0);
                        else
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(m_backgroundList[i][m_backgrounds[i].m_backgroundLastSpawnIndex].transform.localPosition.x - m_backgrounds[i].backgroundDroppingFrequency, spawnPosition, 0);
                        break;
                    case EBackgroundMovementType.Right2Left:
                        if (m_backgrounds[i].m_backgroundLastSpawnIndex == -1)
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency, spawnPosition, 0);
                        else
                            m_backgroundList[i][spawnIndex].transform.localPosition = new Vector3(m_backgroundList[i][m_backgrounds[i].m_backgroundLastSpawnIndex].transform.localPosition.x + m_backgrounds[i].backgroundDroppingFrequency, spawnPosition, 0);
                        break;
                }

                // Remembers this piece so that the next spawn can be stacked behind it.
                m_backgrounds[i].m_backgroundLastSpawnIndex = spawnIndex;
            }

            // Moves every active piece, including those spawned earlier in this call.
            for (int j = 0; j < m_backgroundList[i].Count; j++)
            {
                if (m_backgroundList[i][j].activeSelf)
                {
                    if (m_backgrounds[i].movingDirection == EBackgroundMovementType.Up2Down || m_backgrounds[i].movingDirection == EBackgroundMovementType.Down2Up)
                    {
                        if (m_backgrounds[i].movingDirection == EBackgroundMovementType.Up2Down)
                            m_backgroundList[i][j].transform.localPosition += new Vector3(0, -pixel, 0);
                        else
                            m_backgroundList[i][j].transform.localPosition += new Vector3(0, pixel, 0);
                        // Uses the same distance as the spawn point, so with frequency 8 a piece
                        // is switched off once it is 40 pixels from the centre on the exit side.
                        if (Mathf.Abs(m_backgroundList[i][j].transform.localPosition.y) >= ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency)
                            m_backgroundList[i][j].SetActive(false);
                    }
                    else
                    {
                        if (m_backgrounds[i].movingDirection == EBackgroundMovementType.Right2Left)
                            m_backgroundList[i][j].transform.localPosition += new Vector3(-pixel, 0, 0);
                        else
                            m_backgroundList[i][j].transform.localPosition += new Vector3(pixel, 0, 0);
                        if (Mathf.Abs(m_backgroundList[i][j].transform.localPosition.x) >= ScreenPixelHeight / 2f + m_backgrounds[i].backgroundDroppingFrequency)
                            m_backgroundList[i][j].SetActive(false);
                    }
                }
            }
        }
    }

    public void Reset()
    {
        // Tracks the largest frequency so that pre-warming covers the layer with the widest
        // spacing.
        float maxBackgroundDroppingFrequency = 0;
        for (int i = 0; i < m_backgrounds.Length; i++)
        {
            for (int j = 0; j < m_backgroundList[i].Count; j++)
            {
                m_backgroundList[i][j].SetActive(false);
            }
            m_backgrounds[i].m_backgroundMovedPixel = 0;
            m_backgrounds[i].m_backgroundLastPixel = 0;
            m_backgrounds[i].m_backgroundLastSpawnIndex = -1;
            // The integer overload excludes its maximum, so this picks -1, 0 or 1.
            if (m_backgrounds[i].backgroundMoveRange == 0)
                m_backgrounds[i].m_backgroundDirection = 0;
            else
                m_backgrounds[i].m_backgroundDirection = Random.Range(-1, 2);

            maxBackgroundDroppingFrequency = Mathf.Max(maxBackgroundDroppingFrequency, m_backgrounds[i].backgroundDroppingFrequency);
        }
        // Pre-fills the screen one pixel at a time; with a largest frequency of 10, this makes 74
        // calls and leaves the layers already populated.
        for (int i = 0; i < ScreenPixelHeight + maxBackgroundDroppingFrequency; i++)
        {
            UpdateBackground(1);
        }
    }
}
