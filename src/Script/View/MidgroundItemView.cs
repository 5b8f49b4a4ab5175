using UnityEngine;

namespace Script.View
{
    /// <summary>
    /// Scenery between the background and the terrain, laid along the run by the game.
    /// </summary>
    public class MidgroundItemView : MonoBehaviour
    {
    }
}
