/*
 * Writes a series of strings to the console one at a time, each after its own delay, but only
 * while the ActivateeController on the same object is active and writing is not stopped. Update
 * sets a deadline from durationsToWait and writes the current string once Time.time passes it. It
 * then runs that index's optional callback and sets the next deadline. After the last entry it
 * calls the done callback and disables itself. Callbacks should be set after Awake, which
 * allocates the callback array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretWriteToConsoleIntervals : MonoBehaviour {

	public static SecretWriteToConsoleIntervals Instance;

	public string[] Actionlabels;

	public string[] stringsToWrite;
	public float[] durationsToWait;

	/// <summary>
	/// Zero means no deadline is set yet, so the first active frame sets one.
	/// </summary>
	private float waitForTime = 0;
	private int currentIndex = 0;

	public delegate void callbackPerString();
	public callbackPerString[] callbackPerStrings;

	public delegate void callbackWhenDone();
	private callbackWhenDone cbWD;

	private bool stop;
	private ActivateeController activateeC;


	// Use this for initialization
	void Awake () {
		activateeC = GetComponent<ActivateeController>();
		if(stringsToWrite.Length != durationsToWait.Length) {
			Debug.Log("!! Something is not right!");
		}
		callbackPerStrings = new callbackPerString[stringsToWrite.Length];

		for(int i = 0; i < stringsToWrite.Length; i++) {
			callbackPerStrings[i] = null;
		}
	}
	
	public void setCallbackWhenDone(callbackWhenDone cbWhenDone) {
		cbWD = cbWhenDone;
	}
	/// <summary>
	/// Indices at or beyond the array length are ignored without a message.
	/// </summary>
	public void setCallbackForIndex(int index, callbackPerString cbps) {
		if(index < callbackPerStrings.Length) {
			callbackPerStrings[index] = cbps;
		}
	}

	public void StopWritting() {
		stop = true;
	}
	public void StartWrittingAgain() {
		stop = false;
	}

	void Update () {
		if(!activateeC.isActive() || stop) {
            return;
        }

		// Instance is set on every active frame, not in Awake.
		Instance = this;

        if(waitForTime == 0) {
            waitForTime = Time.time + durationsToWait[currentIndex];                        
        }

		if(Time.time > waitForTime) {

			if(currentIndex < stringsToWrite.Length) {
				// The first write also switches the GameManager timer to error mode.
				if(currentIndex == 0) {
					GameManager.Instance.setTimerToError(true);
				}

				ConsoleManager.Instance.writeToConsole(stringsToWrite[currentIndex], string.Empty);
				if(callbackPerStrings[currentIndex] != null) {
					callbackPerStrings[currentIndex]();
				}

				currentIndex++;
			}

			// With three durations, the third write leaves currentIndex at 3, which ends the
			// sequence.
			if(currentIndex >= durationsToWait.Length) {
				//done
				if(cbWD != null) {
					cbWD();
				}
                this.enabled = false;
			} else {
				waitForTime = Time.time + durationsToWait[currentIndex];  
			}  
        }		 
	}
}
