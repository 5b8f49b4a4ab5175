// Stand-in for the ad service wrapper: an ad plays at once and is reported watched to the end, unless
// viewerSkips says the viewer skips it (set by the environment variable RUNNER_ADS_VIEWER_SKIPS=1);
// interstitials are always available.
using System;
using UnityEngine;

namespace Script.Utils.Ads
{
	public enum WatchStatus { Complete, InComplete }

	public static class Ads
	{
		public static bool viewerSkips = Environment.GetEnvironmentVariable("RUNNER_ADS_VIEWER_SKIPS") == "1";

		public static bool IsIncentivizedAvailable() => true;
		public static bool IsInterstitialAvailable() => true;

		public static void ShowIncentivized(Action<bool> callback)
		{
			Debug.Log($"[Ads] rewarded video {(viewerSkips ? "skipped" : "watched")}");
			callback(!viewerSkips);
		}

		public static void ShowInterstitial(Action callback)
		{
			Debug.Log("[Ads] interstitial shown");
			callback();
		}
	}
}
