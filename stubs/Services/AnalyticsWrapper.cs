// Stand-in for the analytics service wrapper: prints each event it is given.
using Script.Data.Types;
using Script.Utils.Ads;
using UnityEngine;

namespace Script.Utils.Analytics
{
	public static class AnalyticsWrapper
	{
		public static void ReportWatchedVideo(string placement, WatchStatus status) => Debug.Log($"[Analytics] video {placement}: {status}");
		public static void ReportWatchedVideo(PowerupType powerupType, int coins) => Debug.Log($"[Analytics] bought {powerupType} with {coins} coins");
		public static void PowerupUnlock(PowerupType powerupType) => Debug.Log($"[Analytics] unlocked {powerupType}");
	}
}
