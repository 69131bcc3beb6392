/*
 * Cycles a UISprite through a list of sprite names at a fixed interval while active, either in
 * order or at random. It restores the default sprite on enable and on FinishTheLooper. With
 * snapping on, the sprite is resized to the atlas sprite's native size after each name change.
 */
using UnityEngine;

public class SpriteLooper : MonoBehaviour
{
    [SerializeField]
    private UISprite m_sprite = null;
    [SerializeField]
    private string m_defaultSpriteName = null;
    [SerializeField]
    private string[] m_spriteNames = null;
    [SerializeField]
    private float m_coolDownTime = 0.5f;
    [SerializeField]
    private bool m_snapToNativeSize = false;
    [SerializeField]
    private bool m_random = false;
    [SerializeField]
    private bool m_notRepeat = false;
    [SerializeField]
    private bool m_autoStartOnEnable = false;

    private float m_timer = 0f;
    /// <summary>
    /// Index of the next name to show. FinishTheLooper keeps it, so a restart resumes where the
    /// loop stopped.
    /// </summary>
    private int m_index = 0;
    private bool Active = false;

    private void OnEnable()
    {
        m_sprite.spriteName = m_defaultSpriteName;
        if (m_snapToNativeSize)
        {
            m_sprite.width = m_sprite.GetAtlasSprite().width;
            m_sprite.height = m_sprite.GetAtlasSprite().height;
        }
        if (m_autoStartOnEnable)
        {
            Active = true;
        }
    }

    private void Update()
    {
        if (Active)
        {
            m_timer += Time.deltaTime;
            // The timer runs only while active and resets after each change, so names switch once
            // per m_coolDownTime seconds.
            if (m_timer >= m_coolDownTime)
            {
                m_timer = 0f;
                // The current index is shown first and the next one chosen afterwards, so a
                // sequential loop over three names shows 0, 1, 2, 0.
                m_sprite.spriteName = m_spriteNames[m_index];
                if (m_random)
                {
                    // Integer Random.Range excludes its maximum, so every index in the list can be
                    // drawn.
                    int random = UnityEngine.Random.Range(0, m_spriteNames.Length);
                    if(m_notRepeat)
                    {
                        // With fewer than two names no different index exists, so redrawing is
                        // skipped. Otherwise it redraws until the next index differs from the name
                        // just shown.
                        if(m_spriteNames.Length >= 2)
                        {
                            while(random == m_index)
                            {
                                random = UnityEngine.Random.Range(0, m_spriteNames.Length);
                            }
                        }
                    }

                    m_index = random;
                }
                else
                {
                    ++m_index;
                    if (m_index >= m_spriteNames.Length)
                    {
                        m_index = 0;
                    }
                }

                if (m_snapToNativeSize)
                {
                    m_sprite.width = m_sprite.GetAtlasSprite().width;
                    m_sprite.height = m_sprite.GetAtlasSprite().height;
                }
            }
        }
    }

    public void StartTheLooper()
    {
        Active = true;
    }

    public void FinishTheLooper()
    {
        Active = false;
        // Zeroing the timer makes a later StartTheLooper wait a full interval before the first
        // change.
        m_timer = 0f;

        m_sprite.spriteName = m_defaultSpriteName;
        if (m_snapToNativeSize)
        {
            m_sprite.width = m_sprite.GetAtlasSprite().width;
            m_sprite.height = m_sprite.GetAtlasSprite().height;
        }
    }
}
