/*
 * Writes stringToSet into textToSet when this UI element is selected. If onDeselectRemoveText is
 * set, it blanks that text when the selection leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectSetText : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public Text textToSet;
	public string stringToSet;
	public bool onDeselectRemoveText = true;
	
	public void OnSelect(BaseEventData eventData)
	{
		textToSet.text = stringToSet;
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if(onDeselectRemoveText)
		{
			textToSet.text = string.Empty; 
		}
	}
}
