using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generates a car name. Loads in a text file of names to randomly pick from.
/// </summary>
public class NameGenerator {

    public static List<string> names = null;
    public static List<string> usedNames;
    public static bool isSet = false;
    public static bool allUsed = false;

    /// <summary>
    /// One name per line of the "carNames" resource, including any empty lines.
    /// </summary>
    private static void SetValues()
    {
        names = new List<string>();
        usedNames = new List<string>();
        TextAsset textAssets = Resources.Load<TextAsset>("carNames");

        var lines = textAssets.text.Split("\n"[0]);

        for (int i = 0; i < lines.Length; i++)
        {
            names.Add(lines[i]);
        }

        isSet = true;
    }
    /// <summary>
    /// Generates a "car" name. 
    /// Alternates between cycling through the two name lists.
    /// Each reused name gets "'s friend" appended.
    /// </summary>
    /// <returns>Car name</returns>
    public static string generateName()
    {
        if (!isSet)
        {
            SetValues();
        }

        string generatedName;

        // Draws names without repeats. Each drawn name is queued with "'s friend" added, and the
        // lists swap roles once one runs dry, so suffixes build up over repeated cycles.
        if (!allUsed)
        {
            int val = Random.Range(0, names.Count);
            generatedName = names[val];
            usedNames.Add(generatedName + "'s friend");
            names.Remove(generatedName);
            if(names.Count <= 0)
            {
                allUsed = true;
            }
        }
        else
        {
            int val = Random.Range(0, usedNames.Count);
            generatedName = usedNames[val];
            names.Add(generatedName + "'s friend");
            usedNames.Remove(generatedName);
            if(usedNames.Count <= 0)
            {
                allUsed = false;
            }
        }

        
        return generatedName;
    }
}
