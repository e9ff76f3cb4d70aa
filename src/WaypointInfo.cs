using UnityEngine;

/// <summary>
/// A traffic waypoint trigger, one link of a loop. An agent entering it turns to its heading,
/// then toward NextWaypoint.
/// </summary>
public class WaypointInfo : MonoBehaviour
{
	public GameObject NextWaypoint;

	/// <summary>
	/// Signed yaw in degrees from the agent's heading to the given waypoint, or to this waypoint's
	/// own heading when none is given. Positive turns left: an agent facing +z with the waypoint
	/// on its -x side gets 90.
	/// </summary>
	public float CalculateDegrees(Transform agent, GameObject waypoint)
	{
		float yaw = transform.eulerAngles.y;
		if (waypoint != null)
			yaw = Quaternion.LookRotation(waypoint.transform.position - agent.position).eulerAngles.y;
		return Mathf.DeltaAngle(yaw, agent.eulerAngles.y);
	}
}
