// Stand-in for the analytics plug-in: placed in the scene, it makes the tracker that the game's
// scripts reach through Analytics.gua; each event hit is logged.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static Tracker gua;

	public class Tracker
	{
		public void sendEventHit(string category, string action, string label, int value)
		{
			Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
		}
	}

	void Awake() { gua = new Tracker(); }

	void OnDestroy() { gua = null; }
}
