using UnityEngine;

//Class used to handle all the special abilities of the player, manages clips and values for length time and modifiers
public class SpecialAbilityManager : MonoBehaviour
{
	
	////Special ability modifiers, maybe put some of these in the ability itself
	private const float SPRINT_MODIFIER = 1.4f; //Increases speed by 40% while on
	/// <summary>
	/// Sprint is a very short burst with an almost immediate cooldown, so it can be chained.
	/// </summary>
	private const float SPRINT_DURATION = 0.1f; //100ms
	private const float SPRINT_COOLDOWN = 0.01f; //Little delay so you can sprint right after
	
	private const float DASH_MODIFIER = 1.15f; //Increases speed by 15% while on
	private const float DASH_DURATION = 0.5f; //500ms
	private const float DASH_COOLDOWN = 3f; //Forced delay before switching off of the dash, how many seconds we should wait
	
	private const float DJUMP_MODIFIER = 0.85f; //Decreases speed by 15% while on
	private const float DJUMP_DURATION = 0.1f; //100ms
	private const float DJUMP_COOLDOWN = 0.1f; //Forced delay before the double jump can be used again
	
	//Ability enum for all the current types of special moves
	public enum ABILITY_TYPE
	{
		SPRINT,
		DOUBLE_JUMP,
		DASH_FORWARD,
	}
	
	[HideInInspector]
	public ABILITY_TYPE type; //The type of ability we are currently using.
	
	/// <summary>
	/// These defaults only apply until setAbility copies in one of the constant sets above.
	/// </summary>
	[HideInInspector]
	public float abilityModifier = 12f; //How much to modify the move speed with in a boost
	
	[HideInInspector]
	public float abilityDuration = 3f;
	
	[HideInInspector]
	public float abilityCooldown = 5f; //Amount of time before ability can be used again
	
	//Ability clips
	public AudioClip dashAbilityClip;
	public AudioClip doubleJumpAbilityClip;
	public AudioClip dashOffCDClip;
	public bool disableCDSounds;

	//ninja movespeeds
	public float greenNinjaMoveSpeed = 8.5f;
	public float purpleNinjaMoveSpeed = 9f;
  	public float blackNinjaMoveSpeed = 10f;
	
	private Player playerC;
	
	// Use this for initialization
	void Start ()
	{
		// A Player component is required on this same GameObject. The sound and ability checks
		// dereference it.
		playerC = gameObject.GetComponent<Player>();
	}
	
	//Function to set the ability to use, will set duration and cooldown to default values for easier change all at once
	//in the future
	public void setAbility(ABILITY_TYPE switchType)
	{
		// The type is stored even if no branch below matches. In that case the previous modifier,
		// duration and cooldown stay.
		type = switchType;
		
		if(switchType == ABILITY_TYPE.SPRINT)
		{
			abilityModifier = SPRINT_MODIFIER;
			abilityDuration = SPRINT_DURATION;
			abilityCooldown = SPRINT_COOLDOWN;
		}
		else if (switchType == ABILITY_TYPE.DOUBLE_JUMP)
		{
			abilityModifier = DJUMP_MODIFIER;
			abilityDuration = DJUMP_DURATION;
			abilityCooldown = DJUMP_COOLDOWN;
		}
		else if (switchType == ABILITY_TYPE.DASH_FORWARD)
		{
			abilityModifier = DASH_MODIFIER;
			abilityDuration = DASH_DURATION;
			abilityCooldown = DASH_COOLDOWN;
		}
	}

	public AudioClip getAbilityAudioClip()
	{
		if(type == ABILITY_TYPE.DASH_FORWARD)
		{
			return dashAbilityClip;
		}
		else if(type == ABILITY_TYPE.DOUBLE_JUMP)
		{
			return doubleJumpAbilityClip;
		}
		
		// Sprint has no clip, so callers must handle a null clip.
		return null;
	}

	//Plays the sound that the dah is no longer on cd and ready to go
	public void playDashOffCooldownClip()
	{
		if(disableCDSounds)
		{
			return;
		}

		// The ready sound is skipped while dead, during a scene change, or in a cinematic.
		if(playerC.IsAlive() && !GameManager.Instance.SceneIsChanging && playerC.inCinematicMode == false)
		{
			SFXManager.sfxManager.playGlobalClip(dashOffCDClip);
		}
	}
	
	//Checks if the player can use the ability based on on state, could need to add more criteria, like if you cant use it in the air like wall slide or crouch 
	public bool checkIfCanUseAbility()
	{
		//Base use it if your not in another special ability or know cooldown
		if(playerC.isSpecialAbility || playerC.specialAbilityIsOnCoolDown)
		{
			// Nothing can start while an ability is active or cooling down, whatever its type.
			return false;	
		}
		
		//With double jump need to be in the air, so wall sliding disable and to attempt a valid doublejump
		if(type == ABILITY_TYPE.SPRINT && !playerC.wallSliding)
		{
			return true;
		}
		else if(type == ABILITY_TYPE.DOUBLE_JUMP && playerC.inAir && !playerC.wallSliding && Time.time > (playerC.timeInAirStart + 0.05f) && playerC.allowDoubleJump && playerC.doubleJumpEnabled)
		{
			// Needs more than 0.05 s since the player left the ground, so a press right after
			// takeoff is not taken as a double jump.
			return true;	
		}
		else if (type == ABILITY_TYPE.DASH_FORWARD && !playerC.wallSliding)
		{
			return true;
		}
		
		//Wasnt able to use it so dont
		return false;
	}
	
	//Gets a specialability type for using the ninja type, this let us combine ninjatypes together and say greennnija also has sprint but column1 has green and black
	//so we take column1, the load normal type ninja assets and abilities at type sprint
	public ABILITY_TYPE getAbilityTypeFromNinjaType(GameModeManager.NINJA_TYPE type)
	{
		if(type == GameModeManager.NINJA_TYPE.PURPLE_NINJA)
		{
			return ABILITY_TYPE.SPRINT;
		}
		else if (type == GameModeManager.NINJA_TYPE.GREEN_NINJA)
		{
			return ABILITY_TYPE.DOUBLE_JUMP;
		}
		else if (type == GameModeManager.NINJA_TYPE.BLACK_NINJA)
		{
			return ABILITY_TYPE.DASH_FORWARD;
		}
		
		// Any ninja type not listed above gets sprint.
		return ABILITY_TYPE.SPRINT;
	}
}
