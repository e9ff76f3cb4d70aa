/*
 * Hides its object at Start with even odds, because the int Random.Range(1, 3) yields 1 or 2.
 */
using UnityEngine;

public class RandomActivate : MonoBehaviour {

	// Use this for initialization
	void Start () {
        int rand = Random.Range(1, 3);
        if(rand == 1) {
            gameObject.SetActive(false);
        }
	}
}
