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
		GetComponent<bl_MiniMapItem> ().enabled = true;
		GetComponent<bl_MiniMapItem> ().CreateIcon ();
	}
	public void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("PlayerCollider") && Player.instance.IsDriving)
		{
			// Passed before its marker is made, it gets none.
			CancelInvoke ("SetMarker");
			// While checks remain, each hit hides this checkpoint, picks the next one and adds 20
			// seconds. At zero, the hit ends the race instead.
			if (raceEvent.numberOfChecks != 0) {
				GetComponent<bl_MiniMapItem> ().DestroyItem (true);
				GetComponent<bl_MiniMapItem> ().enabled = false;
				raceEvent.checkPoints [raceEvent.checkNumber].transform.gameObject.SetActive (false);

				raceEvent.NextCheckPoint ();
				raceEvent.numberOfChecks--;
				// This finds the timer by its clone name, so the running race's timer gets the added time.
				timerScript = GameObject.Find ("RaceTimer(Clone)").GetComponent<TimerScript> ();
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
