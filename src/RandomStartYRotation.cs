using UnityEngine;

public class RandomStartYRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The int overload gives a whole-degree yaw from 0 to 359.
        transform.Rotate(0,Random.Range(0,360),0);
	}
}
