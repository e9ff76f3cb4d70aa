/*
 * Spawns one to three enemies near a package and registers them with PackageEvent, so the round's
 * end removes them. Picking up the package pays 50 soft currency and moves the round on to the
 * drop-off.
 */
using UnityEngine;

public class PackageScript : MonoBehaviour {
	public GameObject enemyPref;
	public int maxSpawned;
	Vector3 spawnEnemy;
	GameObject packageEvent;
	PackageEvent eventScript;
	// Use this for initialization
	void Start () {
		// With int arguments, Random.Range excludes the maximum, so this gives 1 to 3.
		maxSpawned = Random.Range (1, 4);
		GetComponent<bl_MiniMapItem> ().enabled = true;
		GetComponent<bl_MiniMapItem> ().CreateIcon ();
		packageEvent = GameObject.Find ("PackagePlaces");
		eventScript = packageEvent.GetComponent<PackageEvent> ();
		for (int i = 0; i < maxSpawned; i++) {
			spawnEnemy = Random.insideUnitSphere * 10;
			// Zeroing y keeps each spawn level with the package, within a 10-unit disc.
			spawnEnemy.y = 0;
			GameObject enemy = Instantiate (enemyPref, transform.position + spawnEnemy, Quaternion.identity) as GameObject;
			eventScript.spawnedEnemies.Add (enemy);
		}
	}
	public void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "MainGangster")
		{
			MainManager.instance.SM.PlayAmmoPickup();
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
			GetComponent<bl_MiniMapItem>().enabled = false;
			MainManager.instance.AddSoftCurrency(50);
			MainManager.instance.SM.PlayEarnedMoney();
			eventScript.Destination ();
			Destroy(gameObject);
		}
	}
}
