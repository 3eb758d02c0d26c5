/*
 * When the component starts, replaces the attached Text with a randomly picked entry of
 * randomStartStrings.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomStartText : MonoBehaviour
{
	public string[] randomStartStrings; 

	Text text;

	// Use this for initialization
	void Start ()
	{
		text = GetComponent<Text>();

		text.text = randomStartStrings[Random.Range(0,randomStartStrings.Length)];
	}
}
