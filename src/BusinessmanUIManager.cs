/*
 * Keeps pooled oxygen bars and currency floaters in screen space over world objects.
 * RegisterOxygenBar gives a businessman a bar and UnRegisterOxygenBar releases it. FixedUpdate
 * moves each active bar to follow its businessman, refreshes its fill, and hides bars whose
 * businessman is gone or inactive. PlaycurrencyFloater pulls currency floaters from a second pool;
 * they deactivate themselves when done, which returns them to that pool. Both pools are static
 * lists that only grow, and new entries are built from prefabs on the singleton instance, so a
 * manager must have run Awake before the static methods are called.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class BusinessmanUIManager : MonoBehaviour
{
    /// <summary>
    /// One pool entry holds the bar, the businessman it follows, and how far above that
    /// businessman's position it is drawn. As a struct, an entry read from the list is a copy, so
    /// any change must be written back by index.
    /// </summary>
    public struct OxygenBarInfo
    {
        public OxygenBarUI oxygenbar;
        public Businessman attachedBusinessman;
        public float oxygenbarHeight;
    }

    private static BusinessmanUIManager m_instance;
    /// <summary>
    /// These lists are static so the pools outlive a single manager. An entry whose bar is inactive
    /// is free for reuse.
    /// </summary>
    private static List<OxygenBarInfo> m_oxygenBarList = new List<OxygenBarInfo>();
    private static List<CurrencyFloater> m_currencyFloaterList = new List<CurrencyFloater>();

    [SerializeField]
    private GameObject m_oxygenBarPrefab;
    [SerializeField]
    private GameObject m_currencyFloaterPrefab;

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;

            // When the main game controller exists, the manager is reparented under it.
            if (MainGameController.Exists)
                MainGameController.MakeChildOf(gameObject);
        }
        else if (m_instance != this)
        {
            // Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of this manager.
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }


    private void FixedUpdate()
    {
        // update position
        for(int i = 0; i < m_oxygenBarList.Count; ++i)
        {
            // Inactive entries are free slots and are skipped.
            if(m_oxygenBarList[i].oxygenbar.gameObject.activeSelf)
            {
                // A destroyed or deactivated businessman frees its bar here, even if
                // UnRegisterOxygenBar was never called.
                if (m_oxygenBarList[i].attachedBusinessman == null || !m_oxygenBarList[i].attachedBusinessman.gameObject.activeSelf)
                {
                    m_oxygenBarList[i].oxygenbar.gameObject.SetActive(false);

                    continue;
                }

                // Projects a point oxygenbarHeight above the businessman through the gameplay
                // camera to screen space, then back into the UI camera's world space. Setting z to
                // zero keeps the bar on the UI plane.
                Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(m_oxygenBarList[i].attachedBusinessman.transform.position + new Vector3(0.0f, m_oxygenBarList[i].oxygenbarHeight, 0.0f));
                Vector3 uiPos = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
                uiPos.z = 0.0f;
                m_oxygenBarList[i].oxygenbar.transform.position = uiPos;

                m_oxygenBarList[i].oxygenbar.UpdateOxygenUI(m_oxygenBarList[i].attachedBusinessman.OxygenPercentage);
            }
        }
    }

    public static void RegisterOxygenBar(Businessman businessman)
    {
        // A businessman that already has an active bar keeps it, so a second call does not take
        // another bar.
        for (int i = 0; i < m_oxygenBarList.Count; ++i)
        {
            if (m_oxygenBarList[i].attachedBusinessman == businessman)
            {
                if(m_oxygenBarList[i].oxygenbar.gameObject.activeSelf)
                {
                    return;
                }
            }
        }


        // find is there is in-active oxygen bar in current list
        int index = -1;
        // Reuses the first inactive entry. This may be a bar that belonged to another businessman,
        // since releasing a bar only deactivates it.
        for (int i = 0; i < m_oxygenBarList.Count; ++i)
        {
            if(!m_oxygenBarList[i].oxygenbar.gameObject.activeSelf)
            {
                index = i;
                break;
            }
        }

        // if doesn't exist, create one
        if(index < 0)
        {
            // The gameplay root is the one that both the bars and the currency floaters are
            // parented to.
            GameObject newOxygenBarObj = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root, m_instance.m_oxygenBarPrefab);
            // The new entry starts unattached and is filled in by the setup block below, which
            // treats new and reused bars the same way.
            newOxygenBarObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            OxygenBarInfo info = new OxygenBarInfo();
            info.oxygenbar = newOxygenBarObj.GetComponent<OxygenBarUI>();
            info.attachedBusinessman = null;
            info.oxygenbarHeight = 0.0f;
            m_oxygenBarList.Add(info);
            index = m_oxygenBarList.Count - 1;
        }

        {
            // Setup oxygen bar item
            OxygenBarInfo info = new OxygenBarInfo();
            // A fresh struct is built and stored back at the same index, because the list indexer
            // returns a copy.
            info.oxygenbar = m_oxygenBarList[index].oxygenbar;
            info.attachedBusinessman = businessman;
            info.oxygenbarHeight = businessman.m_oxygenbarHeight;
            // Fill and position are set right away, so the bar does not show stale values until
            // the next FixedUpdate.
            info.oxygenbar.UpdateOxygenUI(businessman.OxygenPercentage);
            info.oxygenbar.gameObject.SetActive(true);

            Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(info.attachedBusinessman.transform.position + new Vector3(0.0f, info.oxygenbarHeight, 0.0f));
            Vector3 uiPos = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
            uiPos.z = 0.0f;
            info.oxygenbar.transform.position = uiPos;

            BusinessmanUIManager.m_oxygenBarList[index] = info;
        }
    }

    public static void UnRegisterOxygenBar(Businessman businessman)
    {
        // find this businessman's entry and deactivate its oxygen ui
        for (int i = 0; i < m_oxygenBarList.Count; ++i)
        {
            // Only the first entry for this businessman is hidden. It keeps its businessman
            // reference until the slot is reused.
            if (m_oxygenBarList[i].attachedBusinessman == businessman)
            {
                if (m_oxygenBarList[i].oxygenbar != null)
                {
                    m_oxygenBarList[i].oxygenbar.gameObject.SetActive(false);
                }
                
                break;
            }
        }
    }

    public static void PlaycurrencyFloater(double currencyChangedValue, Vector3 position)
    {
        // find is there is in-active currency floater in current list
        int index = -1;
        // Uses the same pooling as the oxygen bars: the first inactive floater, or else a new one
        // under the gameplay root.
        for (int i = 0; i < m_currencyFloaterList.Count; ++i)
        {
            if(!m_currencyFloaterList[i].gameObject.activeSelf)
            {
                index = i;
                break;
            }
        }

        // if doesn't exist, create one
        if(index < 0)
        {
            GameObject obj = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root, m_instance.m_currencyFloaterPrefab);

            CurrencyFloater floater = obj.GetComponent<CurrencyFloater>();
            m_currencyFloaterList.Add(floater);
            index = m_currencyFloaterList.Count - 1;
        }

        // Activating the floater runs its OnEnable, which picks new random tween values.
        m_currencyFloaterList [index].gameObject.SetActive(true);

        // move to location
        Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(position);
        // The world position is converted the same way as for the bars: gameplay camera to screen,
        // then UI camera to world with z set to zero.
        Vector3 uiPos = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
        uiPos.z = 0.0f;
        m_currencyFloaterList [index].transform.position = uiPos;

        // set value
        m_currencyFloaterList [index].UpdateValue(currencyChangedValue);
    }
}
