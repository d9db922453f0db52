/*
 * Stores the wiki item list, loaded lazily from info.txt in persistentDataPath. Each line holds an
 * id and three integer fields: main status, map status and type. Any access to list loads the file
 * first. A single shared cursor, currentItem, is moved by getFirst, getLast, getNext, getPrev,
 * addItem, getFirstOpenedMain and findLastMap. getCurrent and setOpenStateMain then read or write
 * the item at that cursor. Every mutating call writes the whole list back to the file.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using DG.Tweening;

public class ItemState
{
    public ItemState(string ID, OpenStatus MainStatus, OpenStatus MapStatus, ItemType Type)
    {
        id = ID;
        mainStatus = MainStatus;
        mapStatus = MapStatus;
        type = Type;
    }

    public string id { get; private set; }
    public OpenStatus mainStatus { get; set; }
    public OpenStatus mapStatus { get; set; }
    public ItemType type { get; private set; }
}

public static class ItemInfo
{
    private const string nameID = "_title";
    private const string descID = "_discription";
    private const string fileName = "/info.txt";

    private static string fullPath = Application.persistentDataPath + fileName;

    private static List<ItemState> _list;
    /// <summary>
    /// Reading this loads the file the first time, so callers never see an unloaded list.
    /// </summary>
    public static List<ItemState> list
    {
        get
        {
            if (!isload)
            {
                load();
            }
            return _list;
        }
        set
        {
            _list = value;
        }
    }

    private static bool isload = false;

    private static int currentItem { get { return _currentItem; } set { _currentItem = value; } }
    /// <summary>
    /// -1 means no item is selected; getCurrent, getNext and getPrev then jump to the first item.
    /// </summary>
    private static int _currentItem = -1;

    /// <summary>
    /// Linear, case-sensitive id match.
    /// </summary>
    public static bool exist(string id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id.Equals(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first item with a matching id, or null. addItem refuses duplicate ids, so at
    /// most one match is expected.
    /// </summary>
    public static ItemState getName(string id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id.Equals(id))
            {
                return list[i];
            }
        }
        return null;
    }

    public static void load()
    {
        if (!isload)
        {
            _list = new List<ItemState>();

            // The flag is set before reading, so later calls return without reloading even if the
            // file is missing.
            isload = true;
            if (!File.Exists(fullPath))
            {
                // A missing file is created empty, and the list stays empty.
                FileStream fs = File.Create(fullPath);
                fs.Close();
                return;
            }
            // Splits on both line-ending styles and drops blank lines.
            string[] init = File.ReadAllText(fullPath).Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < init.Length; i++)
            {
                string[] pair = init[i].Split(' ');

                // Each line needs four space-separated fields, the last three integers. For
                // example, "a 1 2 0" becomes id "a", main status 1, map status 2 and type 0.
                _list.Add(new ItemState(pair[0], (OpenStatus)int.Parse(pair[1]), (OpenStatus)int.Parse(pair[2]), (ItemType)int.Parse(pair[3])));
            }
        }
    }

    public static void save()
    {
        // Rewrites the entire file with one line per item, in list order.
        File.WriteAllLines((fullPath), list.Select(i => i.id + " " + (int)i.mainStatus + " " + (int)i.mapStatus + " " + (int)i.type).ToArray());
    }

    public static void deleteAll()
    {
        File.Delete(fullPath);
        FileStream fs = File.Create(fullPath);
        fs.Close();
        deleteOnlyListWithoutSave();
        // Clearing the flag makes the next access reload from the now-empty file.
        isload = false;
    }

    public static void deleteOnlyListWithoutSave()
    {
        if (_list == null) { return; }
        // Empties the existing list object in place instead of replacing it.
        _list.RemoveRange(0, _list.Count);
    }

    public static string convertFishName(string id)
    {
        // Removes every underscore: "gold_fish" becomes "goldfish".
        return id.Replace("_", string.Empty);
    }

    /// <summary>
    /// Looks up the localization term "Fishes/&lt;id&gt;_discription". Fish ids have their
    /// underscores stripped first, Other ids are used as given, and other types return empty. Any
    /// exception is logged and gives an empty result.
    /// </summary>
    public static string getDescription(string id, ItemType itemType)
    {
        string result = string.Empty;
        try
        {
            switch (itemType)
            {
                case ItemType.Fish:
                    result = I2.Loc.LocalizationManager.GetTermTranslation("Fishes/" + convertFishName(id) + descID);
                    break;
                case ItemType.Other:
                    result = I2.Loc.LocalizationManager.GetTermTranslation("Fishes/" + id + descID);
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
            Debug.LogError("getDescription error");
        }
        return result;
    }

    /// <summary>
    /// Same lookup as getDescription, but with the "_title" suffix.
    /// </summary>
    public static string getName(string id, ItemType itemType)
    {
        string result = string.Empty;
        try
        {
            switch (itemType)
            {
                case ItemType.Fish:
                    result = I2.Loc.LocalizationManager.GetTermTranslation("Fishes/" + convertFishName(id) + nameID);
                    break;
                case ItemType.Other:
                    result = I2.Loc.LocalizationManager.GetTermTranslation("Fishes/" + id + nameID);
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
            Debug.LogError("getDescription error");
        }
        return result;
    }

    public static ItemState getCurrent()
    {
        if (currentItem == -1)
        {
            return getFirst();
        }
        else
        {
            return list[currentItem];
        }
    }

    public static ItemState getFirst()
    {
        // Resets the cursor to 0; the list must not be empty.
        currentItem = 0;
        return list[0];
    }

    public static ItemState getLast()
    {
        currentItem = list.Count - 1;
        return list[list.Count - 1];
    }

    public static ItemState getNext()
    {
        // At the end of the list the cursor stays on the last item. For example, with 3 items and
        // cursor 2, this returns item 2 again.
        if (currentItem + 1 > list.Count - 1)
        {
            return getLast();
        }
        else
        {
            if (currentItem == -1)
            {
                return getFirst();
            }

            currentItem++;
            return list[currentItem];
        }
    }

    public static ItemState getPrev()
    {
        if (currentItem == -1)
        {
            return getFirst();
        }
        else
        {
            // At index 0 the cursor stays on the first item.
            if (currentItem - 1 < 0)
            {
                return getFirst();
            }

            currentItem--;
            return list[currentItem];
        }
    }

    public static void addItem(string ID, OpenStatus MainStatus, OpenStatus MapStatus, ItemType Type)
    {
        // Duplicate ids are ignored. Otherwise the new item is appended, becomes the current item
        // and is saved at once.
        if (exist(ID) == true) { return; }
        list.Add(new ItemState(ID, MainStatus, MapStatus, Type));
        currentItem = list.Count - 1;
        save();
    }

    /// <summary>
    /// Selects and returns the first item whose main status is OpenFirst, or null.
    /// </summary>
    public static ItemState getFirstOpenedMain()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mainStatus == OpenStatus.OpenFirst)
            {
                currentItem = i;
                return list[i];
            }
        }
        return null;
    }

    public static bool isFirstOpenedMain()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mainStatus == OpenStatus.OpenFirst)
            {
                return true;
            }
        }
        return false;
    }

    public static ItemState findLastMap(OpenStatus os, ItemType it)
    {
        // Scans from the end, so the most recently added match is selected.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].mapStatus == os && list[i].type == it)
            {
                currentItem = i;
                return list[i];
            }
        }
        return null;
    }

    public static void setOpenStateMain()
    {
        // The cursor must already point at a valid item, not -1.
        list[currentItem].mainStatus = OpenStatus.Open;
        save();
    }

    public static bool isNext()
    {
        // These bounds match getNext and getPrev: true when a step forward or back would move the
        // cursor.
        return currentItem + 1 <= list.Count - 1;
    }

    public static bool isPrev()
    {
        return currentItem - 1 >= 0;
    }

}
