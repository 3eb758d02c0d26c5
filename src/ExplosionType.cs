/// <summary>
/// Death types a machine (the fan) hands to Player.killPlayer, which takes them as ushort.
/// </summary>
public static class ExplosionType {

	/// <summary>
	/// The ninja explodes (Player.DEATH_TYPE_FAN_EXPLOAD, 9).
	/// </summary>
	public const ushort MACHINE = Player.DEATH_TYPE_FAN_EXPLOAD;

	/// <summary>
	/// A hit from a fan that is winding down: the normal hit and dying animation
	/// (Player.DEATH_TYPE_NORMAL, 2). A later MACHINE hit on the dying body explodes it.
	/// </summary>
	public const ushort MACHINE_NONLETHAL = Player.DEATH_TYPE_NORMAL;
}
