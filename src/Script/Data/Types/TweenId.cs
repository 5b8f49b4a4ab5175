/*
 * Tween ids; GameItems tweens are paused, played and killed together by Main.
 */
namespace Script.Data.Types
{
	public enum TweenId
	{
		GameItems
	}
}
