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
            var clear = new GameObject("Clear");
            clear.transform.SetParent(row.transform, false);
            clear.AddComponent<Image>();
            clear.SetActive(false);
            icons[goal.Key] = new List<Transform>();
            for (int i = 0; i < goal.Value; i++) {
                var icon = new GameObject("icon" + i);
                icon.transform.SetParent(row.transform, false);
                icon.AddComponent<Image>();
                icon.AddComponent<Animation>();
                icons[goal.Key].Add(icon.transform);
            }
        }
        return icons;
    }

    /// <summary>
    /// The count of the goal the icon belongs to; its child "Clear" marks the goal met.
    /// </summary>
    public Text GetText(Transform icon)
    {
        return icon.parent.GetComponent<Text>();
    }

    public Image GetIcoImage(Transform icon)
    {
        return icon.GetComponent<Image>();
    }
}
