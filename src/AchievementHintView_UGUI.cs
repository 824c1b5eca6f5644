using calmefen;
using calmefen.Base;
using UnityEngine;

/// <summary>
/// The popup the achievement mediator opens for achievements that have just reached their goal: a row for
/// each, shown for showTime seconds, then it closes.
/// </summary>
public class AchievementHintView_UGUI : MonoBehaviour
{
    public ListView achievementList;
    public float showTime = 2f;

    public void OnUIOpen(BaseEventArg arg)
    {
        achievementList.ClearItem(false);
        foreach (int id in ((UIViewArgs.OpenAchievementHintViewArg)arg).clearAchievementIds)
        {
            GameObject go = achievementList.PopItemFromCacheOrCreateFromModel();
            go.GetComponent<AchievementViewItem_UGUI>().SetData(new Alsanor.Hex4.AchievementData(id));
            achievementList.AddItem(go);
        }
        CancelInvoke("Close");
        Invoke("Close", showTime);
    }

    void Close()
    {
        UIManager.CloseUI<AchievementHintView_UGUI>();
    }
}
