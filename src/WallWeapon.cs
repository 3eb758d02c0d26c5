/*
 * Sets up a weapon stuck in a wall. On Awake it reads the current knife type to pick the sprite
 * and particle tint, and it plays wood or dirt hit clips when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class WallWeapon : MonoBehaviour {

	public Sprite kunai1;
	public Sprite kunai2;
	public Sprite kunai3;

	SpriteRenderer sRenderer;
	BoxCollider2D bCollider;

	AudioSFXController audioSFXC;
	ParticleSystem pS;
	public AudioClip woodAudioClip;
	public AudioClip dirtAudioClip;

	public void Awake() {
		audioSFXC = GetComponent<AudioSFXController>();
		sRenderer = GetComponent <SpriteRenderer>();
		pS = GetComponentInChildren<ParticleSystem>();
		changeKnifeType(GameModeManager.currentKnifeType);
	}

	/// <summary>
	/// KNIFE2 gives green particles and KNIFE3 red. Any other type gets kunai1 with white
	/// particles.
	/// </summary>
	public void changeKnifeType(GameModeManager.KNIFE_TYPE type) {
		if (type == GameModeManager.KNIFE_TYPE.KNIFE2) {
			sRenderer.sprite = kunai2;
			pS.startColor = new Color(0f, 1f, 0f);
		} else if (type == GameModeManager.KNIFE_TYPE.KNIFE3) {
			sRenderer.sprite = kunai3;
			pS.startColor = new Color(1f, 0f, 0f);
		} else {
			sRenderer.sprite = kunai1;
			pS.startColor = new Color(1f, 1f, 1f);
		}
	}

	public void playWoodHitClip() {
		audioSFXC.playClip(woodAudioClip, 0f);
	}
	
	public void playDirtHitClip() {
		audioSFXC.playClip(dirtAudioClip, 0f);
	}
}
