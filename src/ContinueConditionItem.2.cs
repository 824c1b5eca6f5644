using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alsanor.Hex4;

/// <summary>
/// Condition item.
/// </summary>
public class ContinueConditionItem : MonoBehaviour {
    /// <summary>
    /// Holds a template icon as child 0; icons are added next to it.
    /// </summary>
    public GameObject PicturePanel;

    /// <summary>
    /// Updates the condition.
    /// </summary>
    public void UpdateCondition(ObjectiveProgress objectiveProgress) {
        ObjectiveProgress progress = objectiveProgress;

        GameObject modelGO = PicturePanel.transform.GetChild(0).gameObject;
        // A clone of the template acts as a source for the icons and is destroyed at the end, so
        // only one icon per objective path remains.
        GameObject model = Instantiate(modelGO);
        UnityHelper.ChangeParentLocalPosition(model, PicturePanel.gameObject);

        for (int i = 0; i < progress.objectiveIcons.Count; i++) {
            GameObject iconGO = Instantiate(model);
            iconGO.transform.SetParent(this.PicturePanel.transform);
            iconGO.transform.localPosition = Vector3.zero;
            iconGO.transform.localScale = this.PicturePanel.transform.localScale;
            iconGO.SetActive(true);

            Sprite sp = ResourcesEx.LoadResourcesOrLocal<Sprite>(progress.objectiveIcons[i]);
            iconGO.GetComponent<Image>().sprite = sp;
            iconGO.name = progress.objectiveIcons[i];
        }
        Destroy(model);
    }
}
