using UnityEngine;
using System.Collections;

/// <summary>
/// Sound effects of one object (ninja, enemy, hazard, menu), played through the object's
/// AudioSource. Single clips are played as one-shots over whatever the source is doing, so a loop
/// set with setLoopingSFX goes on under them. The volume is GameModeManager.SFX_VOLUME; SFXManager
/// changes it and pauses the controllers it knows.
/// </summary>
public class AudioSFXController : MonoBehaviour {

	// Silences this controller. Set right after an effect is instantiated, before its Start.
	public bool disable;

	private AudioSource audioSource;
	private float volume;
	private bool isPaused;

	private AudioClip loopClip;
	private bool isLooping;
	// Set by playClipAndLoopAfter: the loop starts once the clip has finished.
	private bool loopAfterClip;

	private bool fading;
	private float fadeTargetVolume;
	private float fadeStep;

	private float nextIntervalTime;
	private AudioClip onceNoRepeatClip;

	void Awake() {
		source();
	}

	void Start() {
		// A source set to play on awake (blood and explosion effects) has started by now, so a
		// disabled controller stops it.
		if (disable) {
			source().Stop();
		}
	}

	void Update() {
		if (isPaused) {
			return;
		}
		AudioSource aSource = source();

		if (fading) {
			aSource.volume = Mathf.MoveTowards(aSource.volume, fadeTargetVolume, fadeStep * Time.deltaTime);
			if (aSource.volume == fadeTargetVolume) {
				fading = false;
				// A fade out ends the loop.
				if (fadeTargetVolume == 0) {
					turnOffLooping();
				}
			}
		}

		if (loopAfterClip && !aSource.isPlaying) {
			loopAfterClip = false;
			turnOnLooping();
		}
	}

	// The object's AudioSource, added if it has none. Its volume starts at the global SFX volume.
	private AudioSource source() {
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
			if (audioSource == null) {
				audioSource = gameObject.AddComponent<AudioSource>();
			}
			volume = GameModeManager.SFX_VOLUME;
			audioSource.volume = volume;
		}
		return audioSource;
	}

	//plays a clip once, after delay seconds, over whatever is playing
	public void playClip(AudioClip clip, float delay = 0) {
		if (disable || isPaused) {
			return;
		}
		if (delay > 0) {
			StartCoroutine(playClipDelayed(clip, delay));
			return;
		}
		source().PlayOneShot(clip);
	}

	private IEnumerator playClipDelayed(AudioClip clip, float delay) {
		yield return new WaitForSeconds(delay);
		playClip(clip);
	}

	//stops what the source plays (a loop too) and plays this clip instead - also while paused, so
	//menu clicks sound while the game's SFX are paused
	public void playClipOverride(AudioClip clip, float delay) {
		if (disable) {
			return;
		}
		AudioSource aSource = source();
		isLooping = false;
		loopAfterClip = false;
		fading = false;
		aSource.Stop();
		aSource.loop = false;
		aSource.volume = volume;
		aSource.clip = clip;
		if (delay > 0) {
			aSource.PlayDelayed(delay);
		}
		else {
			aSource.Play();
		}
	}

	//called every frame by things that shatter - plays the clip only the first time
	public void playClipOnceNoRepeat(AudioClip clip) {
		if (onceNoRepeatClip == clip) {
			return;
		}
		onceNoRepeatClip = clip;
		playClip(clip);
	}

	//called every frame while walking or running - a step clip every interval seconds; steps
	//replace a loop (a wall slide) that was playing
	public void playClipIntervals(AudioClip clip, float interval) {
		turnOffLooping();
		if (Time.time >= nextIntervalTime) {
			nextIntervalTime = Time.time + interval;
			playClip(clip);
		}
	}

	//plays the clip, then loops loopClipAfter once it has finished
	public void playClipAndLoopAfter(AudioClip clip, AudioClip loopClipAfter) {
		playClip(clip);
		loopClip = loopClipAfter;
		loopAfterClip = true;
	}

	//sets the clip that turnOnLooping loops; playNow starts the loop at once
	public void setLoopingSFX(AudioClip clip, bool playNow) {
		loopClip = clip;
		if (playNow) {
			turnOnLooping();
		}
	}

	//starts the loop - nothing changes if that loop is already on, so it can be called every frame
	public void turnOnLooping() {
		if (disable) {
			return;
		}
		AudioSource aSource = source();
		if (isLooping && aSource.clip == loopClip) {
			// A fade out still running is called off.
			if (fading && fadeTargetVolume == 0) {
				fading = false;
				aSource.volume = volume;
			}
			return;
		}
		isLooping = true;
		fading = false;
		aSource.volume = volume;
		aSource.clip = loopClip;
		aSource.loop = true;
		// While paused the loop starts when unpaused.
		if (!isPaused) {
			aSource.Play();
		}
	}

	public void turnOffLooping() {
		loopAfterClip = false;
		if (!isLooping) {
			return;
		}
		AudioSource aSource = source();
		isLooping = false;
		fading = false;
		aSource.loop = false;
		aSource.Stop();
		aSource.volume = volume;
	}

	//starts the loop from silence (or from where a fade out has got to) up to the volume
	public void turnOnLoopingFadeIn(float fadeTime) {
		if (disable) {
			return;
		}
		AudioSource aSource = source();
		float startVolume = 0f;
		if (isLooping && aSource.clip == loopClip) {
			startVolume = aSource.volume;
		}
		turnOnLooping();
		aSource.volume = startVolume;
		startFade(volume, fadeTime);
	}

	//fades the loop out over fadeTime, then turns it off
	public void turnOffLoopingFadeOut(float fadeTime) {
		loopAfterClip = false;
		if (!isLooping) {
			return;
		}
		startFade(0f, fadeTime);
	}

	private void startFade(float targetVolume, float fadeTime) {
		fadeTargetVolume = targetVolume;
		// The full volume range is crossed in fadeTime.
		fadeStep = volume / fadeTime;
		fading = true;
	}

	public void turnOffLoopingAndPlayClip(AudioClip clip) {
		turnOffLooping();
		playClip(clip);
	}

	public void pause() {
		isPaused = true;
		source().Pause();
	}

	public void unPause() {
		isPaused = false;
		AudioSource aSource = source();
		aSource.UnPause();
		// A loop turned on while paused starts now.
		if (isLooping && !aSource.isPlaying) {
			aSource.Play();
		}
	}

	//called by SFXManager when the SFX volume changes
	public void setVolume(float newVolume) {
		volume = newVolume;
		if (fading) {
			// A fade in now ends at the new volume.
			if (fadeTargetVolume != 0) {
				fadeTargetVolume = volume;
			}
		}
		else {
			source().volume = volume;
		}
	}

	public bool isPlaying() {
		return source().isPlaying;
	}
}
