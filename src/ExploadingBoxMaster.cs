/*
 * At Start, copies its chainReactionTime onto every ExploadingBoxC beneath it, replacing their own
 * values.
 */
using UnityEngine;

public class ExploadingBoxMaster : MonoBehaviour {

	private ExploadingBoxC[] exploadingBoxs;

	public float chainReactionTime = 0.5f;

	// Use this for initialization
	void Start () {
		exploadingBoxs = GetComponentsInChildren<ExploadingBoxC>();

		foreach(ExploadingBoxC c in exploadingBoxs) {
			c.chainReactionTime = chainReactionTime;
		}
	}
}
