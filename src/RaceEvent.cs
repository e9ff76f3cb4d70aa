/*
 * Runs a timed checkpoint race over this object's Collider children. StartRaceEvent resets the
 * count and makes a timer, and NextCheckPoint shows one random checkpoint and schedules its
 * minimap marker. EndRace hides the current checkpoint and either shows the failed popup, when
 * time has run out, or finishes the mission unless EarlyQuit set its flag.
 */
using UnityEngine;

public class RaceEvent : MonoBehaviour {
	public GameObject timerPref;
	GameObject raceTimer;
	public Collider[] checkPoints;
	public Collider nextCheckPoint;
	public int checkNumber;
	public int numberOfChecks;
	int startChecks;
	bool EarlyQuitbool;

	void Awake () {
		checkPoints = gameObject.GetComponentsInChildren<Collider> ();
		// startChecks keeps the starting count so that each race restarts from it.
		startChecks = numberOfChecks;
		foreach (Collider c2 in checkPoints) {
			c2.transform.gameObject.SetActive (false);
		}
	}
	public void StartRaceEvent()
	{
		
		EarlyQuitbool = false;
		numberOfChecks = startChecks;
		raceTimer = Instantiate (timerPref, transform.position, transform.rotation) as GameObject;
		NextCheckPoint ();
	}

	public void NextCheckPoint()
	{
		// The pick is random, so it can land on the checkpoint just passed.
		checkNumber = Random.Range (0, checkPoints.Length);
		checkPoints [checkNumber].transform.gameObject.SetActive (true);
		nextCheckPoint = checkPoints [checkNumber];
		checkPoints [checkNumber].GetComponent<CheckPoint> ().Invoke("SetMarker",0.1f);
	}
	public void EndRace() {
		// The checkpoint left goes off with its marker, also one not made yet.
		nextCheckPoint.GetComponent<CheckPoint> ().CancelInvoke ("SetMarker");
		nextCheckPoint.GetComponent<bl_MiniMapItem> ().DestroyItem (true);
		nextCheckPoint.gameObject.SetActive (false);
		if (raceTimer.GetComponent<TimerScript>().timeLeft <= 0) {
			Destroy (raceTimer);
			MainManager.instance.Paused = true;
			MainManager.instance.ShowFailedRaceMissionPop ();
		} else {
			print ("Won");
			Destroy (raceTimer);
			if (!EarlyQuitbool) {
				Player.instance.FinishMission_Race ();
			}
		}
	}
		
	public void EarlyQuit()
	{
		EarlyQuitbool = true;
		if(raceTimer != null)
		{
			// With the timer at zero, its next Update calls EndRace, which then takes the failed
			// branch.
			raceTimer.GetComponent<TimerScript> ().timeLeft = 0;
		}
	}
}
