/*
 * Relays trigger contacts from a child collider to the parent EnemyHelicopterController. Touching
 * the player kills them until death calls disablePlayerDeath. Each frame of contact counts,
 * because OnTriggerStay2D forwards to OnTriggerEnter2D. A boss transition collider is checked with
 * notTriggeredAndEnabled and marked with setTriggered. Its trigger type then picks a gun setup,
 * bomb drop, gun stop or death on the parent.
 */
using UnityEngine;

/*
* Triggers Help us hook into our boss script
*/
public class HelicopterCollisionController : MonoBehaviour {

	private EnemyHelicopterController enemyHelicopterC;
	private bool playerDeathEnabled = true;

	// Use this for initialization
	void Start () {
		// The direct parent must carry an EnemyHelicopterController.
		enemyHelicopterC = transform.parent.GetComponent<EnemyHelicopterController>();
	}

	void OnTriggerStay2D(Collider2D col)
	{
        OnTriggerEnter2D(col);
	}

	public void disablePlayerDeath()
	{
		playerDeathEnabled = false;
	}


	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player" && playerDeathEnabled) {
			Player player = col.gameObject.GetComponent<Player>();
			player.killPlayer(Player.DEATH_TYPE_EXPLOAD, false, col.transform.position, null);
		}
		
		if (col.tag == "BossTransitionCollider") {
			BossTransitionController bossTransitionC = col.gameObject.GetComponent<BossTransitionController>(); 
			if (bossTransitionC.notTriggeredAndEnabled())
			{
				// The collider is marked before the type checks, so a trigger type not handled
				// below is used up and does nothing.
				bossTransitionC.setTriggered(); //set that this collider has been triggered once
				if (bossTransitionC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_SHOOT_GUNS)
				{
					// Both guns share this direction: intValues[0] of 1 means forward and any
					// other value means down.
					HelicopterGunController.DIRECTION_OF_GUN chosenDirection = HelicopterGunController.DIRECTION_OF_GUN.DOWN;
					if(bossTransitionC.intValues[0] == 1)
					{
						chosenDirection = HelicopterGunController.DIRECTION_OF_GUN.FORWARD;
					}

					// intValues[1] sets gun 1's ammo and intValues[2] sets gun 2's: 1 means
					// rocket, 2 means grenade, anything else means bullet. This branch reads three
					// ints, two floats and two bools, so the arrays need that many entries.
					HelicopterGunController.AMMO_TYPE chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.BULLET;
					if (bossTransitionC.intValues[1] == 1)
					{
						chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.ROCKET;
					}
					else if (bossTransitionC.intValues[1] == 2)
					{
						chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.GRENADE;
					}

					// floatValues and boolValues give each gun's fire rate and lock-on, with index
					// 0 for gun 1 and index 1 for gun 2.
					float gun1FireRate = bossTransitionC.floatValues[0];
					bool gun1LockOn = bossTransitionC.boolValues[0];

					enemyHelicopterC.setGunStatus(1, true, gun1FireRate, gun1LockOn, chosenAmmoType1, chosenDirection);

					HelicopterGunController.AMMO_TYPE chosenAmmoType2 = HelicopterGunController.AMMO_TYPE.BULLET;
					if (bossTransitionC.intValues[2] == 1)
					{
						chosenAmmoType2 = HelicopterGunController.AMMO_TYPE.ROCKET;
					}
					else if (bossTransitionC.intValues[2] == 2)
					{
						chosenAmmoType2 = HelicopterGunController.AMMO_TYPE.GRENADE;
					}

					float gun2FireRate = bossTransitionC.floatValues[1];
					bool gun2LockOn = bossTransitionC.boolValues[1];

					enemyHelicopterC.setGunStatus(2, true, gun2FireRate, gun2LockOn, chosenAmmoType2, chosenDirection);
					                              
				}
				else if (bossTransitionC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_SHOOT_GUN1)
				{
					// Same encoding as the two-gun case for indices 0 and 1 only.
					HelicopterGunController.DIRECTION_OF_GUN chosenDirection = HelicopterGunController.DIRECTION_OF_GUN.DOWN;
					if (bossTransitionC.intValues[0] == 1)
					{
						chosenDirection = HelicopterGunController.DIRECTION_OF_GUN.FORWARD;
					}

					HelicopterGunController.AMMO_TYPE chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.BULLET;
					if (bossTransitionC.intValues[1] == 1)
					{
						chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.ROCKET;
					}
					else if (bossTransitionC.intValues[1] == 2)
					{
						chosenAmmoType1 = HelicopterGunController.AMMO_TYPE.GRENADE;
					}

					float gun1FireRate = bossTransitionC.floatValues[0];
					bool gun1LockOn = bossTransitionC.boolValues[0];

					enemyHelicopterC.setGunStatus(1, true, gun1FireRate, gun1LockOn, chosenAmmoType1, chosenDirection);

                    // Gun 2 is switched off so only gun 1 fires.
                    enemyHelicopterC.setGunStatus(2, false, 1, false, HelicopterGunController.AMMO_TYPE.BULLET, HelicopterGunController.DIRECTION_OF_GUN.FORWARD);

                }
				else if (bossTransitionC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_DROPBOMB)
				{
					enemyHelicopterC.dropBomb();
				}
                else if (bossTransitionC.triggerType == BossTransitionController.TRIGGER_TYPE.TRIGGER_HELI_STOPGUNS)
                {
                    enemyHelicopterC.setGunStatus(1, false, 1, false, HelicopterGunController.AMMO_TYPE.BULLET, HelicopterGunController.DIRECTION_OF_GUN.FORWARD);
                    enemyHelicopterC.setGunStatus(2, false, 1, false, HelicopterGunController.AMMO_TYPE.BULLET, HelicopterGunController.DIRECTION_OF_GUN.FORWARD);
                }
				else if (bossTransitionC.triggerType == BossTransitionController.TRIGGER_TYPE.BOSS_DEATH)
				{
					enemyHelicopterC.death();
				}
			}

		}
	}
}
