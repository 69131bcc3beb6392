/*
 * Keeps pools of health bars and floating HP numbers on the gameplay UI root and places them over
 * world objects. A single instance fills both static lists in Awake. RegisterHealthBar binds a
 * free bar to a Health. FixedUpdate keeps each bound bar over its target and releases bars whose
 * timer ran out or whose Health is gone or disabled, and UnRegisterHealthBar returns a bar to the
 * pool. PlayHPFloater takes an idle floater, positions it and starts it; the floater's OnFinished
 * then calls HideHPFloater. Every placement projects a world point through the player camera to
 * the screen and back out through the UI camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthUIManager : MonoBehaviour
{
    /// <summary>
    /// One pool slot. isWorking marks it as bound. leftTime is a countdown in seconds that only
    /// OnWhenHit bars use; other bars hold -1.
    /// </summary>
    public class HealthBarInfo
    {
        public HealthBarUI healthbar;
        public Health attachedHealth;
        public float healthbarHeight;
        public float leftTime;
        public bool isWorking;
    }

    private static HealthUIManager m_instance;

    /// <summary>
    /// Awake creates exactly this many floaters, so while all of them are busy the cap is already
    /// reached and a new floater request is dropped.
    /// </summary>
    const int maxFloaters = 8;

    [SerializeField]
    GameObject m_healthBarPrefab;
    [SerializeField]
    GameObject m_hpFloaterPrefab;

    /// <summary>
    /// These are static so the static Register and Play methods can reach them. Entries are never
    /// removed, only marked idle.
    /// </summary>
    static List<HealthBarInfo> healthBarList = new List<HealthBarInfo>();
    static List<HPFloater> hpFloaterList = new List<HPFloater>();
    private const int InitHealthbarNum = 5;
    private const float OnHitHealthBarDuration = 2f;

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            if (MainGameController.Exists)
            {
                MainGameController.MakeChildOf(gameObject);
            }
        }
        else if (m_instance != this)
        {
            // A second manager destroys itself and returns before creating any pool objects, so
            // the shared lists are filled only once.
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
            return;
        }

        InstantiateHealthBar(InitHealthbarNum);
        InstantiateHPFloater(maxFloaters);
    }

    void FixedUpdate()
    {
        for (int i = 0; i < healthBarList.Count; ++i)
        {
            if (healthBarList[i].isWorking)
            {
                // On When Hit HealthBar, Disable
                if (healthBarList[i].attachedHealth.Type == Health.EHealthbarType.OnWhenHit)
                {
                    healthBarList[i].leftTime -= Time.fixedDeltaTime;
                    if (healthBarList[i].leftTime <= 0)
                    {
                        // Unregistering only marks the slot idle and keeps the list order, so the
                        // loop index stays valid; continue skips repositioning a bar that is now
                        // hidden.
                        UnRegisterHealthBar(healthBarList[i].attachedHealth);
                        continue;
                    }
                }
                if (healthBarList[i].attachedHealth == null || !healthBarList[i].attachedHealth.enabled)
                {
                    UnRegisterHealthBar(healthBarList[i].attachedHealth);
                }
                else
                {
                    // The target point is the Health's position raised by healthbarHeight. The
                    // screen point is turned into UI-camera world space, and z is zeroed to keep
                    // the bar on the UI plane.
                    Vector3 position = PlayerCamera.GetCamera().WorldToScreenPoint(healthBarList[i].attachedHealth.transform.position + new Vector3(0, healthBarList[i].healthbarHeight, 0));
                    Vector3 trans = GenericUIManager.UICamera.ScreenToWorldPoint(position);
                    trans.z = 0;
                    healthBarList[i].healthbar.transform.position = trans;
                }
            }
        }
    }

    void InstantiateHealthBar(int num)
    {
        for (int i = 0; i < num; ++i)
        {
            // Bars are parented under the gameplay menu root and start inactive with no Health.
            // Reading the prefab through m_instance requires Awake to have set it first.
            GameObject obj = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root, m_instance.m_healthBarPrefab);
            HealthBarInfo info = new HealthBarInfo();
            info.healthbar = obj.GetComponent<HealthBarUI>();
            info.attachedHealth = null;
            info.healthbarHeight = 0;
            info.leftTime = -1;
            healthBarList.Add(info);
            info.healthbar.gameObject.SetActive(false);
        }
    }

    void InstantiateHPFloater(int num)
    {
        for(int i=0; i<num; ++i)
        {
            GameObject obj = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root, m_instance.m_hpFloaterPrefab);
            HPFloater floater = obj.GetComponent<HPFloater>();
            hpFloaterList.Add(floater);
            obj.SetActive(false);
        }
    }

    public static void RegisterHealthBar(Health health, EnemyAI enemy = null)
    {
        for (int i = 0; i < healthBarList.Count; ++i)
        {
            if (healthBarList[i].attachedHealth == health && healthBarList[i].isWorking)
            {
                // An already-bound bar is not rebound: an OnWhenHit bar gets its full 2 seconds
                // again, and nothing else is updated.
                if (health.Type == Health.EHealthbarType.OnWhenHit)
                {
                    healthBarList[i].leftTime = OnHitHealthBarDuration;
                }

                return;
            }
        }

        // Otherwise the first idle slot is used. When every slot is busy the pool grows by one, so
        // the number of bars has no cap.
        int hbIndex = -1;
        for (int i = 0; i < healthBarList.Count; ++i)
        {
            if (!healthBarList[i].isWorking)
            {
                hbIndex = i;
                break;
            }
        }

        if (hbIndex < 0)
        {
            m_instance.InstantiateHealthBar(1);
            hbIndex = healthBarList.Count - 1;
        }

        if (health.Type == Health.EHealthbarType.OnWhenHit)
        {
            healthBarList[hbIndex].leftTime = OnHitHealthBarDuration;
        }
        else
        {
            healthBarList[hbIndex].leftTime = -1;
        }

        // A Health that is neither the player's nor given an enemy keeps whatever level display
        // this pooled bar last had.
        if (health == PlayerShip.health)
        {
            healthBarList[hbIndex].healthbar.UpdateLevel(-1);
        }
        else if (enemy != null)
        {
            healthBarList[hbIndex].healthbar.UpdateLevel(enemy.Level);
        }

        // The Health gets a reference back to its bar, which UnRegisterHealthBar clears.
        health.m_attachedHealthBarUI = healthBarList[hbIndex].healthbar;
        healthBarList[hbIndex].attachedHealth = health;
        healthBarList[hbIndex].healthbarHeight = health.m_healthBarHeight;
        healthBarList[hbIndex].healthbar.UpdateHealthUI(health);
        healthBarList[hbIndex].isWorking = true;
        healthBarList[hbIndex].healthbar.gameObject.SetActive(true);

        // The bar is placed here as well, so it does not appear at its previous position until the
        // next FixedUpdate.
        Vector3 position = PlayerCamera.GetCamera().WorldToScreenPoint(healthBarList[hbIndex].attachedHealth.transform.position + new Vector3(0, healthBarList[hbIndex].healthbarHeight, 0));
        Vector3 trans = GenericUIManager.UICamera.ScreenToWorldPoint(position);
        trans.z = 0;
        healthBarList[hbIndex].healthbar.transform.position = trans;
    }

    public static void UnRegisterHealthBar(Health health)
    {
        for (int i = 0; i < healthBarList.Count; ++i)
        {
            // Only the first matching slot is released.
            if (healthBarList[i].attachedHealth == health)
            {
                health.m_attachedHealthBarUI = null;
                if (healthBarList[i].healthbar != null)
                {
                    healthBarList[i].isWorking = false;
                    healthBarList[i].healthbar.gameObject.SetActive(false);
                }
                break;
            }
        }
    }

    public static void PlayHPFloater(float hpChangedValue, Vector3 position, bool critical = false)
    {
        int hfIndex = -1;
        // Takes the first idle floater in list order.
        for (int i = 0; i < hpFloaterList.Count; ++i)
        {
            if (!hpFloaterList[i].Working)
            {
                hfIndex = i;
                break;
            }
        }

        if (hfIndex < 0)
        {
            if(hpFloaterList.Count >= maxFloaters)
            {
                return;
            }

            m_instance.InstantiateHPFloater(1);
            hfIndex = hpFloaterList.Count - 1;
        }

        // Uses the same camera projection as the health bars, at the given world point with no
        // height offset.
        Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(position);
        Vector3 trans = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
        trans.z = 0;
        hpFloaterList[hfIndex].transform.position = trans;
        // The floater is activated before UpdateValue and Reset, so its Awake has gathered its
        // tweeners before Reset restarts them.
        hpFloaterList[hfIndex].gameObject.SetActive(true);
        hpFloaterList[hfIndex].UpdateValue(hpChangedValue, critical);
        hpFloaterList[hfIndex].Reset();
    }

    public static void HideHPFloater(HPFloater floater)
    {
        // This only deactivates the object; the floater clears its own Working flag in OnFinished.
        floater.gameObject.SetActive(false);
    }
}
