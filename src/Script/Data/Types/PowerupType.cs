/*
 * The power-up kinds, with NoPowerup as the enum's default value.
 */
namespace Script.Data.Types
{
	public enum PowerupType
	{
		NoPowerup,
		Magnet,
		PowerSuit,
		Drone,
		Platform,
		ExtraLife
	}
}
