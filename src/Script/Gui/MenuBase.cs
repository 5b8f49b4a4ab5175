/*
 * Base for menu screens. Enabling or disabling the component toggles the GameObject's Canvas,
 * CanvasScaler and GraphicRaycaster with it, so a hidden menu neither draws nor takes input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    public class MenuBase : MonoBehaviour
    {
        private void OnDisable()
        {
            gameObject.GetComponent<Canvas>().enabled = false;
            gameObject.GetComponent<CanvasScaler>().enabled = false;
            gameObject.GetComponent<GraphicRaycaster>().enabled = false;
        }

        private void OnEnable()
        {
            gameObject.GetComponent<Canvas>().enabled = true;
            gameObject.GetComponent<CanvasScaler>().enabled = true;
            gameObject.GetComponent<GraphicRaycaster>().enabled = true;
        }
    }
}
