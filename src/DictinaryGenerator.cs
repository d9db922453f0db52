/*
 * Builds a map from fish prefab name to the index of the first level in levels that uses it, then
 * writes it to a fixed Resources text file. The file holds a count line followed by alternating
 * name and level-index lines. The dictionary is static, so entries accumulate across find calls.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class DictinaryGenerator
{
    private static Level[] _levels;
    public static bool isReady()
    {
        return levels != null;
    }

    public static Level[] levels
    {
        get
        {
            return _levels;
        }
        set
        {
            _levels = value;
        }
    }

    public static Dictionary<string, int> find()
    {
        if (isReady())
        {
            for (int i = 0; i < _levels.Length; ++i)
            {
                for (int j = 0; j < _levels[i].fishes.Length; ++j)
                {
                    // A name already present keeps its earlier index, so the lowest level wins.
                    if (!fishLevels.ContainsKey(_levels[i].fishes[j].prefab.name))
                        fishLevels.Add(_levels[i].fishes[j].prefab.name, i);
                }
            }
        }
        // The file is rewritten even when levels is null, in which case it holds whatever the
        // dictionary already contains.
        saveFishLevels();
        return fishLevels;
    }

    // записывает словарь в файл
    private static void saveFishLevels()
    {
        string path = "Assets/My/Resources/MapData.txt";
        StreamWriter writer = new StreamWriter(path, false);

        writer.WriteLine(fishLevels.Count.ToString());

        foreach (var item in fishLevels)
        {
            writer.WriteLine(item.Key);
            writer.WriteLine(item.Value);
        }

        writer.Close();
    }

    private static Dictionary<string, int> fishLevels = new Dictionary<string, int>();

    /// <summary>
    /// Logs every entry between marker lines when levels has elements.
    /// </summary>
    public static void print()
    {
        if (levels.Length == 0)
        {
            Debug.Log("dictinary print error");
        }
        else
        {
            Debug.Log("------s------");
            foreach (var item in fishLevels)
            {
                Debug.Log(item.Key + ": " + item.Value);
            }
            Debug.Log("------f------");
        }
    }
}
