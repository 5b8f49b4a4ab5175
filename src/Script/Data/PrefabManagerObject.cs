using UnityEngine;

namespace Script.Data
{
	/// <summary>
	/// Marks an object made by PrefabManager with the key it was made from.
	/// </summary>
	public class PrefabManagerObject : MonoBehaviour
	{
		public object type;

		/// <summary>
		/// Takes the object out of the pool's folder when the pool hands it out.
		/// </summary>
		public void Get()
		{
			transform.SetParent(null);
		}
	}
}
