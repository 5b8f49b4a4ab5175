using UnityEngine;

/// <summary>
/// A round gauge filled to amount, from 0 to 1.
/// </summary>
public class CircularFillController : MonoBehaviour {

	public float amount = 1f;
}
