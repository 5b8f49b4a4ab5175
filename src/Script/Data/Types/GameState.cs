/*
 * The game's phases: menu, playing, paused, tutorial pause, and ended.
 */
namespace Script.Data.Types
{
	public enum GameState
	{
		Menu,
		Play,
		Paused,
		TutorialPause,
		Ended
	}
}
