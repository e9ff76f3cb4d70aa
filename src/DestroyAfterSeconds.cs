/*
 * Destroys its GameObject once accumulated frame time exceeds Seconds.
 */
using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour
{
	public float Seconds = 10f;

	private float Tim;

	private void Update ()
	{
		Tim += Time.deltaTime;
		if (Tim > Seconds)
		{
			Destroy(gameObject);
		}
	}
}
