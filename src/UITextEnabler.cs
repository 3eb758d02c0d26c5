/*
 * Blinks the attached Text: it keeps the starting text for textEnableDuration seconds, blanks it
 * for textDisableDuration seconds, and repeats. A zero timeToWait marks the first Update, which
 * starts the first visible period.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextEnabler : MonoBehaviour
{
	Text text;
	float timeToWait;
	string originalText;
	public float textEnableDuration = 1;
	public float textDisableDuration = 1;
	private bool isShowingText = true;

	// Use this for initialization
	void Start ()
	{
		text = GetComponent<Text>();
		originalText = text.text;
	}

	void Update()
	{
		if(timeToWait == 0)
		{
			timeToWait = Time.time + textEnableDuration;
		}

		if(Time.time > timeToWait)
		{
			if(isShowingText)
			{
				text.text = string.Empty;

				timeToWait = Time.time + textDisableDuration;
			}
			else
			{
				text.text = originalText;
				
				timeToWait = Time.time + textEnableDuration;
			}
			isShowingText = !isShowingText;
		}
	}
}
