/*
 * Collects string constants naming sounds, grouped by buttons, runner, beasts, drone, jelly and
 * score panel. Callers such as EndGameMenu pass them straight to MasterAudio.PlaySound, so each
 * value must match a sound name in the audio setup.
 */
namespace Script.Data.Types
{
	public class SoundType {
		public const string
			// Buttons
			Button 				= "button_click",
	
			// Runner
			Gem 				= "gem",
			// Fire Beast
			FireBeastShoot		= "fire_beast_shoot",
			FireBeastDies		= "fire_beast_dies",			
			// Runner
			Jump				= "jump",
			Land				= "land",
			Dash				= "dash",
			// Runner Death		
			DeathByCage   		= "death_by_cage",
			DeathByJelly		= "death_by_jelly",
			DeathByIce			= "death_by_ice",
			DeathByFire			= "death_by_fire",
			DeathByFalling		= "death_by_falling",
			DeathByRocket		= "death_by_rocket",
			// Drone
			DroneShoot			= "drone_shoot",
			
			BreakCrate        	= "break_crate",

			// Ice Beast
			IceBeastShoot		= "ice_beast_shoot",
			IceBeastDies		= "ice_beast_dies",
			
			// Jelly
			JellyDies			= "jelly_dies",

			// Shared
			BeastDeath        	= "beast_death",
			GemCombo        	= "gem_combo",			
			RocketLaunched      = "rocket_launched";
		
		// Score Panel
		public const string NewHighScore = "new_high_score",
							CounterSound = "coin_counter";
	}
}
