using UnityEngine;

/// <summary>
/// A race checkpoint trigger that RaceEvent activates one at a time.
/// </summary>
public class CheckPoint : MonoBehaviour {
	private RaceEvent raceEvent;
	private TimerScript timerScript;

	// Use this for initialization
	void Start () {
		raceEvent = GameObject.Find ("RaceCheckpoints").GetComponent<RaceEvent> ();
	}
	public void SetMarker()
	{
		// This finds the timer by its clone name, so each race's own timer gets the added time.
		timerScript = GameObject.Find ("RaceTimer(Clone)").GetComponent<TimerScript> ();
		GetComponent<bl_MiniMapItem> ().enabled = true;
		GetComponent<bl_MiniMapItem> ().CreateIcon ();
	}
	public void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("PlayerCollider") && Player.instance.IsDriving)
		{
			// While checks remain, each hit hides this checkpoint, picks the next one and adds 20
			// seconds. At zero, the hit ends the race instead.
			if (raceEvent.numberOfChecks != 0) {
				GetComponent<bl_MiniMapItem> ().DestroyItem (true);
				GetComponent<bl_MiniMapItem> ().enabled = false;
				raceEvent.checkPoints [raceEvent.checkNumber].transform.gameObject.SetActive (false);

				raceEvent.NextCheckPoint ();
				raceEvent.numberOfChecks--;
				timerScript.timeLeft += 20;
			} else {
				GetComponent<bl_MiniMapItem> ().DestroyItem (true);
				GetComponent<bl_MiniMapItem> ().enabled = false;
				raceEvent.checkPoints [raceEvent.checkNumber].transform.gameObject.SetActive (false);
				raceEvent.EndRace ();
			}
		}
	}
}
