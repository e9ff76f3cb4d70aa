/*
 * Counts a race down in seconds and shows the floored seconds left. At zero or below it calls
 * RaceEvent.EndRace, which destroys this timer.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour {
	public float timeLeft;
	private RaceEvent raceEvent;

	// Use this for initialization
	void Start () {
		raceEvent = GameObject.Find ("RaceCheckpoints").GetComponent<RaceEvent> ();
	}
	void Update () {
		timeLeft -= 1 * Time.deltaTime;
		if (timeLeft <= 0) {
			raceEvent.EndRace ();
		} else {
			MainManager.instance.GangstersLeftText.text = "Time left:" + Mathf.FloorToInt (timeLeft).ToString ();
		}
	}
}
