// Stand-in for the sign-in, achievements, leaderboard and share services: sign-in signs the local player
// in and raises onLogin(true) on the next frame, as a real sign-in answers later; the rest print what they get.
using System;
using UnityEngine;

namespace Script.Utils
{
	public static class SocialProvidersWrapper
	{
		public static event Action<bool> onLogin;
		public static bool IsSignedIn { get; private set; }

		public static void LogIn()
		{
			Debug.Log("[Social] signing in");
			Engine.Schedule(0, () =>
			{
				IsSignedIn = true;
				onLogin?.Invoke(true);
			});
		}

		public static void CompleteAchievement(string id) => Debug.Log($"[Social] achievement {id}");
		public static void ShowLeaderboard() => Debug.Log("[Social] leaderboard shown");
		public static void Share(string text) => Debug.Log($"[Social] share: {text}");
	}
}
