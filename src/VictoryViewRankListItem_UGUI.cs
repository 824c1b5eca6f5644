/*
 * Fills one rank row: the avatar sprite is loaded from the HeadIcons folder by the data's avatar
 * name, the name is decoded from Base64, and the score is shown as text.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;

public class VictoryViewRankListItem_UGUI : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textScore;

    public void UpdateRankItem(LevelRankData data)
    {
        imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + data.avatar);
        textName.text = GlobalUtility.DecodeBase64(data.name);
        textScore.text = data.score.ToString();
    }
}
