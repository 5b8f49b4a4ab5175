/*
 * Maps power-up kinds to their sprite names and to their display names.
 */
using Script.Data.Types;

namespace Script.Utils
{
	public static class PowerupTypeExtensions
	{
		/// <summary>
		/// The name of the power-up's sprite in images/powerups.
		/// </summary>
		public static string GetExplosionImagePath(this PowerupType powerupType)
		{
			// PowerSuit gives "powerup_powersuit".
			return "powerup_" + powerupType.ToString().ToLower();
		}

		public static string GetExplosionPowerupName(this PowerupType powerupType)
		{
			switch (powerupType)
			{
				case PowerupType.PowerSuit:
					return "Power Suit";
				case PowerupType.Platform:
					return "Hoverboard";
				case PowerupType.ExtraLife:
					return "Extra Life";
				default:
					// Other kinds show their enum name unchanged.
					return powerupType.ToString();
			}
		}
	}
}
