/*
 * Tracks which tutorial keys have fired: Start makes the first instance the shared Instance with
 * an empty map, addTriggeredTutorial records keys, and shouldTriggerTutorial answers whether a key
 * is still new.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance;
	
	private Dictionary<string, TutorialColliderController> tutorialsTriggered;

	private void Start()
	{
		if(Instance == null)
		{
			Instance = this;
			tutorialsTriggered = new Dictionary<string, TutorialColliderController>();
		}
	}

	public void addTriggeredTutorial(TutorialColliderController tutorial, string key)
	{
		// A repeated key is ignored, so the first controller stored for it stays.
		if(!tutorialsTriggered.ContainsKey(key))
		{
			tutorialsTriggered.Add(key, tutorial);
		}
	}
	
	public bool shouldTriggerTutorial(TutorialColliderController tutorial, string key)
	{
		// True until this key has been added.
		return (!tutorialsTriggered.ContainsKey(key));
	}
}
