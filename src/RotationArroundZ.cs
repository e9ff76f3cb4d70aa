/*
 * Turns this object one degree about its Z axis every frame.
 */
using UnityEngine;

public class RotationArroundZ : MonoBehaviour
{
	void Start ()
	{
	
	}

	
	void Update ()
	{
		transform.Rotate(0, 0, 1);
	}
}
