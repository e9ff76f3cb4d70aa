/*
 * Marks the package drop-off on the minimap while it exists. When the object named MainGangster
 * reaches it, it plays a sound, removes the marker, ends the package round and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestinationScript : MonoBehaviour {
	private GameObject packageEvent;

	// Use this for initialization
	void Start () {
		packageEvent = GameObject.Find ("PackagePlaces");
		GetComponent<bl_MiniMapItem> ().enabled = true;
		GetComponent<bl_MiniMapItem> ().CreateIcon ();
	}
	void OnTriggerEnter(Collider collider) {
		if(collider.name == "MainGangster")
		{
			MainManager.instance.SM.PlayAmmoPickup();
			GetComponent<bl_MiniMapItem> ().DestroyItem (true);
			GetComponent<bl_MiniMapItem> ().enabled = false;
			packageEvent.GetComponent<PackageEvent>().EndPackageRound();
			Destroy(gameObject);
		}
	}
}
