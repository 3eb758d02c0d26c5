using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide SFX hub: plays button clicks and global clips through its own controller, and applies
/// volume and pause to every registered controller.
/// </summary>
public class SFXManager : MonoBehaviour
{
    public static SFXManager sfxManager;

    private AudioSFXController audioSFXC;
    private List<AudioSFXController> sfxControllers;
    private bool isPaused;

    public AudioClip buttonClick;

    void Awake()
    {
        // Overwritten in each Awake, so the last one to wake is the one used.
        sfxManager = this;
    }

    public void PlayButtonClick()
    {
        // audioSFXC is assigned in Start, so this needs Start to have run first.
        audioSFXC.playClipOverride(buttonClick, 0);
    }

    // Use this for initialization
    void Start()
    {
        audioSFXC = GetComponent<AudioSFXController>();
        // A snapshot taken at Start. Controllers created later must register through
        // addSFXController to get volume and pause changes.
        sfxControllers = new List<AudioSFXController>(FindObjectsOfType<AudioSFXController>());
    }

    //called by a singular sfx object - plays a clip as an override through itself
    public void playGlobalClip(AudioClip clip)
    {
        audioSFXC.playClipOverride(clip, 0);
    }

    //called by any instantiated "thing" with an AudioSFXController to add itself to update list
    public void addSFXController(AudioSFXController sfxC)
    {
        sfxControllers.Add(sfxC);
    }

    //called by options menu and resets a global static
    public void setSoundFXVolume (float volume)
    {
        GameModeManager.SFX_VOLUME = volume;
        foreach (AudioSFXController controller in sfxControllers)
        {
            // Destroyed controllers stay in the list, as in pauseSFX.
            if (controller != null)
            {
                controller.setVolume(volume);
            }
        }
    }

    public bool isSFXPaused()
    {
        return isPaused;
    }

    //called by game manager to pause and any other controllers if needed
    public void pauseSFX(bool pause)
    {
        foreach (AudioSFXController controller in sfxControllers)
        {
            // Destroyed controllers stay in the list and compare equal to null in Unity, so they
            // are skipped.
            if (controller == null)
            {
                continue;
            }
            if (pause)
            {
                // isPaused only changes if the list holds at least one live controller.
                isPaused = true;
                controller.pause();
            }
            else
            {
                isPaused = false;
                controller.unPause();
            }
        }
    }
}
