/*
 * Keeps the state of the map presents (an array of episodes, each with MapLevel entries) and
 * writes it as JSON text to MapPresentData.bin in persistentDataPath. Awake sets the static
 * instance and loads once. Map reads it to show presents, and MapPresentButton marks them as
 * collected and saves.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class Episode
{
    public MapLevel[] level;
}

[System.Serializable]
public class SerializeMapPresent
{
    public Episode[] episodes;
}

public class MapPresent : MonoBehaviour {

    private const string fileName = "/MapPresentData.bin";
    private string path;

    public static MapPresent instance;

    [Tooltip("level - уровень после которого будет подарочек")]
    public SerializeMapPresent serializeMapPresent = new SerializeMapPresent();

    public bool isLoad { get; private set; }

    public void save()
    {
        File.WriteAllText(path, JsonUtility.ToJson(serializeMapPresent));
    }

    public void load()
    {
        // Load runs at most once; if the file is missing or unreadable, the current data,
        // including inspector values, is written out instead.
        if (isLoad) return;

        if (File.Exists(path))
        {
            try
            {
                var loaded = JsonUtility.FromJson<SerializeMapPresent>(File.ReadAllText(path));
                if (loaded != null)
                    serializeMapPresent = loaded;
            }
            catch (System.ArgumentException)
            {
                save();
            }
        }
        else
        {
            save();
        }

        isLoad = true;
    }

    private void Awake()
    {
        instance = this;
        path = Application.persistentDataPath + fileName;
        load();
    }
    /// <summary>
    /// Deletes only the file; the data already in memory stays until the next save.
    /// </summary>
    public static void deleteAll()
    {
        File.Delete(Application.persistentDataPath + fileName);
    }
    public void setTestOpenState()
    {
        // Marks every present in every episode as not collected, then saves.
        for (int i = 0; i < serializeMapPresent.episodes.Length; ++i)
        {
            for (int j = 0; j < serializeMapPresent.episodes[i].level.Length; ++j)
            {
                serializeMapPresent.episodes[i].level[j].isGetted = false;
            }
        }
        save();
    }
}
