/*
 * Plays the story intro as a timed sequence. Update shows each entry of stringsToWrite after the
 * matching delay from durationsToWait, and handleCurrentIndex starts fades, sounds and a typed
 * warning at set steps. After the last step, or as soon as submit or cancel is pressed, the next
 * scene loads in the background; activation is held back and released after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class IntroSceneManager : MonoBehaviour {
    public string[] actionsToDo;
    public string[] stringsToWrite;

    public float[] durationsToWait;
    public UnityEngine.AudioClip evilLaugh, scrollClip, keyboardTypingClip;

    public SpriteColorAlphaChanger Scroll, EvilNinja, BNinjaTiedUp, PNinjaTiedup;
    Text MainText, WarningsText;

    /// <summary>
    /// At 0.025 seconds per character, a 40-character warning takes about one second to type out.
    /// </summary>
    const float warningWriteDelay = 0.025f, lerpSpeed = 2f;
    /// <summary>
    /// Zero means no wait has been scheduled yet; Update treats it as the signal to start the first
    /// delay.
    /// </summary>
    float waitForTime;
    int currentIndex;
    AudioSFXController audioSFXC;
    Animator scrollAnimator;
    bool sceneAlreadyChanging;
    AsyncOperation async;

    public float loadSceneDelayAfter = 1f;
    public float evilLaughDelay = 2f;
    string textToWriteIntoWarning = string.Empty;


    void Awake()
    {
        // Resetting the time scale keeps Time.time and WaitForSeconds moving even if an earlier
        // scene left the game paused.
        Time.timeScale = 1;

        MainText = transform.FindChild("MainText").GetComponent<Text>();
        WarningsText = transform.FindChild("WarningText").GetComponent<Text>();
        audioSFXC = GetComponent<AudioSFXController>();
        scrollAnimator = Scroll.GetComponent<Animator>();
        // The warning text written in the scene is stored and the label is cleared, so
        // WriteToWarningText can type it back one character at a time.
        textToWriteIntoWarning = WarningsText.text;
        WarningsText.text = string.Empty;
        hideWarningText();


        // Both arrays are read with the same index, so they are expected to have the same length.
        if (stringsToWrite.Length != durationsToWait.Length)
        {
            Debug.LogWarning("!! Something is not right!");
        }
    }

    // Update is called once per frame
    void Update () {
        if (waitForTime == 0)
        {
            waitForTime = Time.time + durationsToWait[currentIndex];
        }

        if (Time.time > waitForTime)
        {

            // handleCurrentIndex sees the index before it is incremented, so index 1 is the second
            // string shown.
            if (currentIndex < stringsToWrite.Length)
            {
                MainText.text = stringsToWrite[currentIndex];


                //make shit happen here!
                handleCurrentIndex();
                currentIndex++;
            }

            // For example, with 8 delays, once the string at index 7 has been shown the index
            // becomes 8 and the scene load starts.
            if(currentIndex >= durationsToWait.Length)
            {
                StartLoadingNewScene(loadSceneDelayAfter);
                // Pushing the deadline far ahead keeps this block from firing again while the load
                // is pending.
                waitForTime = Time.time + 999; //so it doesnt keep flashing if we load 
            }
            else
            {
                waitForTime = Time.time + durationsToWait[currentIndex];
            }
        }

        if (!sceneAlreadyChanging)
        {
            if (GlobalInputManager.Instance.getSubmitPressed() || GlobalInputManager.Instance.getCancelPressed())
            {
                StartLoadingNewScene(loadSceneDelayAfter);
            }
        }
    }

    void handleCurrentIndex()
    {
        //first line the ninjas show up
        if (currentIndex == 1)
        {
            showNinjas();
        }
        //second line the ninjas hide
        if (currentIndex == 2)
        {
            hideNinjas();
        }
        //third line tthe scroll shows up
        if (currentIndex == 3)
        {
            showScroll();
        }

        //fourth line the scroll opens
        if (currentIndex == 4)
        {
            // After half a second hideScroll plays the scroll sound and sets the scroll animator's
            // state to 2.
            Invoke("hideScroll", 0.5f);
        }

        if (currentIndex == 6)
        {
            //pause music
            PersistantManager.Instance.pauseMusic(true);
            Invoke("showWarningText", 0.5f);
        }

        if(currentIndex == 7)
        {
            hideWarningText();
        }
    }

    void StartLoadingNewScene(float switchTime)
    {
        // The guard makes sure a skip press after the timed load, or the other way round, does not
        // start a second load.
        if (sceneAlreadyChanging) { return; }

        sceneAlreadyChanging = true;

        // StartCoroutine runs loadNextLevel up to its first yield at once, so async is already
        // assigned when ActivateScene starts.
        StartCoroutine("loadNextLevel");
        StartCoroutine(ActivateScene(switchTime));
    }

    IEnumerator loadNextLevel()
    {
        // The flag is only set in memory here; this method does not write the save file.
        GameSavedManager.Instance.setWatchedIntro();
        if (GameModeManager.INTRO_LAUNCHED_FROM_OPTIONS)
        {
            GameModeManager.INTRO_LAUNCHED_FROM_OPTIONS = false;
            async = SceneManager.LoadSceneAsync("_StartMenu");
        }
        else
        {
            async = SceneManager.LoadSceneAsync("ZLevelGLobby");
        }
        // The scene loads in the background but is not shown until ActivateScene allows it.
        async.allowSceneActivation = false;

        yield return async;
    }
    IEnumerator ActivateScene(float switchTime)
    {
        yield return new WaitForSeconds(switchTime);
        // If the load has not started yet, one extra frame is waited before activation is allowed.
        if (async == null)
        {
            yield return new WaitForEndOfFrame();
        }
        async.allowSceneActivation = true;
    }

    void showNinjas()
    {
        Invoke("PlayEvilLaugh", evilLaughDelay);
        EvilNinja.LerpAlpha(lerpSpeed, 1f);
        BNinjaTiedUp.LerpAlpha(lerpSpeed, 1f);
        PNinjaTiedup.LerpAlpha(lerpSpeed, 1f);
    }

    void PlayEvilLaugh()
    {
        audioSFXC.playClip(evilLaugh, 0f);
    }

    void hideNinjas()
    {
        EvilNinja.LerpAlpha(lerpSpeed, 0f);
        BNinjaTiedUp.LerpAlpha(lerpSpeed, 0f);
        PNinjaTiedup.LerpAlpha(lerpSpeed, 0f);
    }

    void showScroll()
    {
        Scroll.LerpAlpha(lerpSpeed, 1f);
    }

    void hideScroll()
    {
        audioSFXC.playClip(scrollClip, 0f);
        scrollAnimator.SetInteger("state", 2);
    }

    void showWarningText()
    {
        WarningsText.enabled = true;
        audioSFXC.setLoopingSFX(keyboardTypingClip, true);
        StartCoroutine(WriteToWarningText());
    }

    IEnumerator WriteToWarningText()
    {
        int textPosition = 0;
        while (textPosition < textToWriteIntoWarning.Length)
        {
            // Appends one character per step, so the text appears as if typed.
            WarningsText.text += textToWriteIntoWarning[textPosition++];
            yield return new WaitForSeconds(warningWriteDelay);
        }
        // The typing sound loops until the last character is written.
        audioSFXC.turnOffLooping();
    }
    void hideWarningText()
    {
        WarningsText.enabled = false;
    }
}
