using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ObjectiveDataFile : ScriptableObject
{
    #region Static

    private static ObjectiveDataFile m_instance = null;

    // Assets relative path to the file
    private const string filepath = "Assets/Resources/ObjectiveDataFile.asset";

    // A pre-built data table
    [SerializeField]
    public ObjectiveData[] objectives = new ObjectiveData[0];

    // Layout
    [SerializeField]
    public ObjectiveRow[] objectiveLayouts = new ObjectiveRow[0];

    public static ObjectiveDataFile Data
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = DataFile.Load<ObjectiveDataFile>(filepath);
            }

            return m_instance;
        }
    }

    public static void Reload()
    {
        m_instance = null;
        m_instance = DataFile.Load<ObjectiveDataFile>(filepath);
    }

    public static void Save()
    {
        if (m_instance == null)
        {
            Debug.LogWarning("ObjectiveDataFile.Save() :: The data file was not loaded - nothing to save.");
            return;
        }

        DataFile.Save(m_instance);
    }

    #endregion
}
