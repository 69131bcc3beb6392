/*
 * A ScriptableObject holding every StoryDialog. Data loads it through DataFile.Load from the fixed
 * asset path on first access and caches it in a static field for the later reads by Story.
 */
using UnityEngine;

[System.Serializable]
public class StoryDataFile : ScriptableObject {

    private const string                filepath = @"Assets/Resources/StoryDataFile.asset";
    private static StoryDataFile        m_instance = null;

    [SerializeField]
    public StoryDialog[]      dialogs = new StoryDialog[0];

    public static StoryDataFile             Data
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = DataFile.Load<StoryDataFile>(filepath);
            }
            return StoryDataFile.m_instance;
        }
    }

    public static void Save()
    {
    }
}
