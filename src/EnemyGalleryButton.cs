/*
 * One entry of an enemy gallery. InitButton must run first: it binds the manager and index and
 * spawns a hidden preview under the button. SetUnlock then shows either the preview and class name
 * or the locked panel and "???". Selecting the entry scrolls its panel toward it and reports the
 * index to the manager.
 */
using UnityEngine;

public class EnemyGalleryButton : MonoBehaviour {

    [SerializeField]
    private GameObject m_lockedPanel = null;

    [SerializeField]
    private UILabel m_classLabel = null;

    private GameObject enemyObj;
    private int m_index;
    private EnemyGalleryUIManager m_enemyGalleryManager = null;

    private UIPanel m_panel;
    private UIScrollView m_scrollView;
    private UIButton m_button;

    private string m_className;

    public int Index
    {
        get { return m_index;}
        set { m_index = value; }
    }

    void OnSelect (bool selected)
    {
        if (selected)
        {
            MoveScrollViewOnSelect();
            m_enemyGalleryManager.CurrentSelectedEnemy = Index;
        }
    }

    void MoveScrollViewOnSelect()
    {
        if(m_panel == null)
        {
            // The parent panel and its scroll view are looked up on the first selection and
            // cached.
            m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
            m_scrollView = m_panel.GetComponent<UIScrollView>();
        }
        // Negating the button's panel-local position gives the panel offset that puts the button
        // at the panel origin. That offset is clamped to the manager's bounds, and an axis the
        // scroll view cannot move keeps its current value.
        Vector3 pos = -m_panel.cachedTransform.InverseTransformPoint(transform.position);
        pos.x = Mathf.Clamp(pos.x,m_enemyGalleryManager.ScrollViewOffsetMin.x,m_enemyGalleryManager.ScrollViewOffsetMax.x);
        pos.y = Mathf.Clamp(pos.y,m_enemyGalleryManager.ScrollViewOffsetMin.y,m_enemyGalleryManager.ScrollViewOffsetMax.y);
        if(!m_scrollView.canMoveHorizontally)
        {
            pos.x = m_panel.cachedTransform.localPosition.x;
        }
        if(!m_scrollView.canMoveVertically)
        {
            pos.y = m_panel.cachedTransform.localPosition.y;
        }
        SpringPanel.Begin(m_panel.cachedGameObject,pos,6);
    }

    public void InitButton(EnemyGalleryUIManager manager, int index, string prefabName, string className)
    {
        m_enemyGalleryManager = manager;
        m_index = index;
        // Re-initialising destroys the old preview before making a new one.
        if(enemyObj !=null)
        {
            GameObject.Destroy(enemyObj);
        }
        enemyObj = m_enemyGalleryManager.CreateEnemyPreview(prefabName,1f,transform);
        enemyObj.SetActive(false);
        m_className = className;
        
    }

    public void SetUnlock(bool isUnlocked)
    {
        enemyObj.SetActive(isUnlocked);
        m_lockedPanel.SetActive(!isUnlocked);
        m_classLabel.text = isUnlocked ? m_className : "???";
    }

}
