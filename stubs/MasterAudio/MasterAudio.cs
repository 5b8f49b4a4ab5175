// Stand-in for MasterAudio (DarkTonic.MasterAudio): PlaySound prints the sound it plays unless the
// mixer is muted.
namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		public static bool MixerMuted { get; set; }
		public static bool PlaylistsMuted { get; set; }

		public static void PlaySound(string sound)
		{
			if (!MixerMuted)
				UnityEngine.Debug.Log($"[MasterAudio] {sound}");
		}
	}
}
