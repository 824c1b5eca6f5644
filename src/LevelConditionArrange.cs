using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out a level's goals: one row per goal with its target, holding an icon per goal item.
/// </summary>
public class LevelConditionArrange : MonoBehaviour
{
    /// <summary>
    /// Builds the rows anew, goal keys in order, and answers each key with its icons.
    /// </summary>
    public Dictionary<int, List<Transform>> SetShowTagetDate(Dictionary<int, int> iconsPerGoal, List<int> targets)
    {
        calmefen.UnityHelper.RemoveChildren(transform);
        var icons = new Dictionary<int, List<Transform>>();
        int index = 0;
        foreach (var goal in iconsPerGoal) {
            var row = new GameObject("goal" + goal.Key);
            row.transform.SetParent(transform, false);
            row.AddComponent<Text>().text = targets[index++].ToString();
            icons[goal.Key] = new List<Transform>();
            for (int i = 0; i < goal.Value; i++) {
                var icon = new GameObject("icon" + i);
                icon.transform.SetParent(row.transform, false);
                icon.AddComponent<Image>();
                icons[goal.Key].Add(icon.transform);
            }
        }
        return icons;
    }

    public Image GetIcoImage(Transform icon)
    {
        return icon.GetComponent<Image>();
    }
}
