/*
 * Runs a package delivery round. StartPackageRound places a random suitcase at one of
 * packagePlaces, and Destination then puts the drop-off at a different place. EndPackageRound
 * destroys the enemies in spawnedEnemies and reports the finished mission unless EarlyQuit started
 * it. spawnedItem holds whichever of the two objects was made last.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackageEvent : MonoBehaviour {
	public Transform[] packagePlaces;
	public GameObject[] suitCases;
	public GameObject spawnedItem;
	int maxEnemies;

	public GameObject theDestination;

	int wichPlace;
	int destNumber;
	public List<GameObject> spawnedEnemies = new List<GameObject>();
	bool EarlyQuitbool;

	public void StartPackageRound()
	{
		EarlyQuitbool = false;
		wichPlace = Random.Range (0, packagePlaces.Length);
		spawnedItem = Instantiate (suitCases[Random.Range(0, suitCases.Length)], packagePlaces [wichPlace].transform.position, packagePlaces [wichPlace].transform.rotation) as GameObject;
	}
	public void Destination()
	{
		// Redraws by recursion until the index differs from the suitcase's place set in
		// StartPackageRound.
		destNumber = Random.Range (0, packagePlaces.Length);
		if (destNumber == wichPlace) {
			Destination ();
		} else {
			spawnedItem = Instantiate (theDestination, packagePlaces [destNumber].transform.position, packagePlaces [destNumber].transform.rotation) as GameObject;
		}
	}

	public void EndPackageRound() {
		for (int i = 0; i < spawnedEnemies.Count; i++) {
			if(spawnedEnemies[i] != null)
			{
				Destroy(spawnedEnemies[i]);
			}
		}
		spawnedEnemies.Clear ();
		if (!EarlyQuitbool) {
			Player.instance.FinishMission_Package ();
		}
	}

	public void EarlyQuit()
	{
		EarlyQuitbool = true;
		// An early quit also removes the uncollected suitcase, or the destination after the pickup.
		Destroy(spawnedItem);	
		EndPackageRound ();
	}
}
