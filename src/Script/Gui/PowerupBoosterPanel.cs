using UnityEngine;

namespace Script.Gui
{
    /// <summary>
    /// The extra life in the store; the main menu wires its button.
    /// </summary>
    public class PowerupBoosterPanel : MonoBehaviour
    {
    }
}
