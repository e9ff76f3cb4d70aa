/*
 * Turns this object one degree about its Y axis every frame.
 */
using UnityEngine;

public class RotationArroundY : MonoBehaviour
{
	void Update ()
	{
		transform.Rotate(0, 1, 0);
	}
}
