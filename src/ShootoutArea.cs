/*
 * Holds inspector-assigned spawn points, a player spawn and a look-rotation object.
 */
using UnityEngine;

public class ShootoutArea : MonoBehaviour
{
	public 	GameObject[] 	Spawnpoints;
	public	GameObject		PlayerSpawn;
	public	GameObject		LookRotation;
	
	// Use this for initialization
	void Start ()
	{
	
	}
}
