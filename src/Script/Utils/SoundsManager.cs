/*
 * Plays a sound effect by name through MasterAudio.
 */
using DarkTonic.MasterAudio;

namespace Script.Utils
{
	public class SoundsManager
	{
		public void PlayEffect(string effect)
		{
			MasterAudio.PlaySound(effect);
		}
	}
}
