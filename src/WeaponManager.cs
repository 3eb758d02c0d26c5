using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaves a WallWeapon stuck where a kunai hit a wood or dirt wall, and keeps the stuck ones so
/// their knife skin can be changed or they can be removed.
/// </summary>
public class WeaponManager : MonoBehaviour {

	public static WeaponManager Instance;

	public enum TYPE_HIT { WOOD, DIRT };

	/// <summary>
	/// Prefab with a WallWeapon; its Awake picks the skin from GameModeManager.currentKnifeType.
	/// </summary>
	public GameObject wallWeapon;

	private List<WallWeapon> wallWeapons = new List<WallWeapon>();

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// The stuck weapon takes the kunai's position and rotation. A reflected kunai had its x scale
	/// flipped, so the stuck one is flipped the same way and points where the kunai flew.
	/// </summary>
	public void spawnWallWeap(GameObject thrownWeapon, bool wasReflected, TYPE_HIT type) {
		GameObject weap = Instantiate(wallWeapon, thrownWeapon.transform.position, thrownWeapon.transform.rotation) as GameObject;

		if(wasReflected) {
			Vector3 scale = weap.transform.localScale;
			scale.x *= -1;
			weap.transform.localScale = scale;
		}

		WallWeapon wallWeap = weap.GetComponent<WallWeapon>();

		if(type == TYPE_HIT.WOOD) {
			wallWeap.playWoodHitClip();
		}else {
			wallWeap.playDirtHitClip();
		}

		wallWeapons.Add(wallWeap);
	}

	/// <summary>
	/// Gives the stuck weapons the new knife skin; weapons stuck later take it from
	/// GameModeManager.currentKnifeType.
	/// </summary>
	public void changeWallWeapon(GameModeManager.KNIFE_TYPE type) {
		foreach(WallWeapon wallWeap in wallWeapons) {
			if(wallWeap != null) {
				wallWeap.changeKnifeType(type);
			}
		}
	}

	public void destroyWallWeapon() {
		foreach(WallWeapon wallWeap in wallWeapons) {
			if(wallWeap != null) {
				Destroy(wallWeap.gameObject);
			}
		}
		wallWeapons.Clear();
	}
}
