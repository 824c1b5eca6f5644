/*
 * Shows an objective's icons and text. The first icon goes on this item, and each further icon
 * gets a clone of this GameObject, placed as a child at a fixed horizontal step with its text
 * hidden. The shared text is set last.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueConditionItem : MonoBehaviour {

	public Image Icon;
	public Text Value;

    private float InnerGroupMargin = 25;
	
	public void UpdateCondition(Alsanor.Hex4.ObjectiveProgress condition)
    {
        // With no icons nothing changes, including the text.
        if (condition.objectiveIcons.Count == 0)
        {
            return;
        }

        SetConditionIcon(condition.objectiveIcons[0]);

        //multi objectives viewed in group
        for (int i = 1; i < condition.objectiveIcons.Count; i++)
        {
            // Cloning this.gameObject also copies any clones already attached to it; those copies
            // are removed from the new clone. UpdateCondition still runs once per item.
            var extraObj = GameObject.Instantiate(this.gameObject);
            var extraObjScript = extraObj.GetComponent<ContinueConditionItem>();
            foreach (var copied in extraObj.GetComponentsInChildren<ContinueConditionItem>(true))
            {
                if (copied != extraObjScript) Destroy(copied.gameObject);
            }
            extraObjScript.Value.gameObject.SetActive(false);
            calmefen.UnityHelper.ChangeParentLocalPosition(extraObj.gameObject, this.gameObject);
            extraObjScript.SetConditionIcon(condition.objectiveIcons[i]);
            // This spacing overrides the position set by ChangeParentLocalPosition; with three
            // icons, the clones sit at x 25 and 50.
            extraObj.transform.localPosition = new Vector3(i * InnerGroupMargin, 0f);
        }

        Value.text = condition.displayText;
    }

	private void SetConditionIcon(string objectiveIconName) {
        Icon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ObjectiveIcon/" + objectiveIconName);
    }
}
