using UnityEngine;
using System.IO;

/// <summary>
/// Loads and saves the game's data assets. An asset path such as
/// "Assets/Resources/LevelDataFile.asset" is read as the resource "LevelDataFile": a text asset
/// holding the asset's fields in JSON.
/// </summary>
public static class DataFile
{
    private const string c_resourcesFolder = "Assets/Resources/";

    /// <summary>
    /// A missing resource gives a new empty T, so callers always get an instance. The instance is
    /// named after its resource, which Save writes back.
    /// </summary>
    public static T Load<T>(string filepath) where T : ScriptableObject
    {
        string resourceName = filepath;
        if (resourceName.StartsWith(c_resourcesFolder))
        {
            resourceName = resourceName.Substring(c_resourcesFolder.Length);
        }
        resourceName = Path.ChangeExtension(resourceName, null);

        T data = ScriptableObject.CreateInstance<T>();
        data.name = resourceName;

        TextAsset textAsset = Resources.Load<TextAsset>(resourceName);
        if (textAsset == null)
        {
            Debug.LogWarning("DataFile.Load() :: No data found at \"" + filepath + "\" - an empty " + typeof(T).Name + " is used.");
            return data;
        }
        JsonUtility.FromJsonOverwrite(textAsset.text, data);
        return data;
    }

    /// <summary>
    /// Writes the data as JSON to Assets/Resources/(its name).json, under the working folder.
    /// </summary>
    public static void Save(ScriptableObject data)
    {
        File.WriteAllText(c_resourcesFolder + data.name + ".json", JsonUtility.ToJson(data, true));
    }
}
