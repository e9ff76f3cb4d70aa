/*
 * Places a third-person orbit camera each frame. Look input turns yaw x and pitch y, pitch is
 * clamped by mode, and the offset from the player eases toward a normal, cover or zoom offset
 * chosen from the player's Animator state and Fire2Press. The camera is pulled in when a linecast
 * finds something between it and the player, and moveReference follows it. While aiming, a raycast
 * can lock onto a pedestrian or a live enemy, and the camera turns toward that target each frame
 * until strong look input or releasing aim clears it. Holding Fire2 also eases the field of view
 * toward zoomFov.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class TPSCamera : MonoBehaviour
{
    public Transform player;
	public Transform target;
	public Transform moveReference;
	/// <summary>
	/// Offset from the player, rotated with the camera, used outside cover and look states while
	/// Fire2 is not held.
	/// </summary>
	public Vector3 distV = Vector3.zero; 
	/// <summary>
	/// Cover offset as used for the R states; the L states negate its x.
	/// </summary>
	public Vector3 distVCover = new Vector3(0.79f, 1.87f, -3.36f);
	public float rotationSmooth = 55f;
	public float positionSmooth = 55f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	public float yMin = -36;
	public float yMax = 55;
	public float yMinAiming = -30;
	public float yMaxAiming = 55;
	public float yMinCover = -36;
	public float yMaxCover= 55;
	public float xMinCoverIdle = 100;
	public float xMaxCoverIdle = 100;
	public Vector3 distVZoom = new Vector3(0.58f, 1.56f, -2.21f);
	public float zoomFov = 24;
	public float zoomSpeed = 0.7f;
	/// <summary>
	/// Easing rate for curDistV: each frame closes deltaTime*2 of the remaining gap, about 3% at 60
	/// fps.
	/// </summary>
	float curDistVSmooth = 2f;
	public float smoothRotationX = 15f;

	private float targetFov;
	private float defFov;
	private LayerMask layerMask;
	private AnimatorStateInfo stateInfo;
	private PlayerAtts plAtts;
	private Animator anim;
	private readonly int _coverIdleTag = Animator.StringToHash("CoverIdle");
	private readonly int _coverWalkTag = Animator.StringToHash("CoverWalk");
	private readonly int _RUpIdleState = Animator.StringToHash("RUpIdle");
	private readonly int _RCrouchIdleState = Animator.StringToHash("RCrouchIdle");
	private readonly int _CoverUpWalkLeftState = Animator.StringToHash("CoverUpWalkLeft");
	private readonly int _CoverCrouchWalkLeftState = Animator.StringToHash("CoverCrouchWalkLeft");
	private readonly int _LUpIdleState = Animator.StringToHash("LUpIdle");
	private readonly int _LCrouchIdleState = Animator.StringToHash("LCrouchIdle");
	private readonly int _CoverUpWalkRightState = Animator.StringToHash("CoverUpWalkRight");
	private readonly int _CoverCrouchWalkRightState = Animator.StringToHash("CoverCrouchWalkRight");
	private readonly int _lookLeftTag = Animator.StringToHash("LookLeft");
	private readonly int _lookRightTag = Animator.StringToHash("LookRight");
	/// <summary>
	/// Yaw and pitch in degrees; only pitch is clamped.
	/// </summary>
	public float x = 0.0f;
	public float y = 0.0f;
    /// <summary>
    /// 1 gives the default FOV, 0 gives zoomFov.
    /// </summary>
    private float zoomLevel = 1f;
	private Vector3 curDistV;
	private float curXRot;
	[HideInInspector]
	public Vector3 targDistV;
	private SetupAndUserInput user_input;
	private float zoomLevel_V;
	public float test = 10;

	void Start () 
	{
		layerMask = MainManager.instance.LockonLayers;
		anim = GameObject.FindGameObjectWithTag ("Player").GetComponent<Animator>();
		plAtts = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerAtts>();
		user_input = anim.GetComponent<SetupAndUserInput>();

		// Yaw and pitch start from the camera's rotation in the scene.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		// The starting FOV is the default that the zoom returns to.
		targetFov= Camera.main.fieldOfView;
		defFov = targetFov;
		curDistV = distV;
		if (!player) {
			player = GameObject.FindGameObjectWithTag ("Player").transform;
		}
	}

	void LateUpdate () 
	{
		// A lock is searched for only while aiming with none held: a 50-unit ray runs from 0.7
		// below the camera toward target, against the lock-on layers.
		if (user_input.Aiming && user_input.Locking == null) {
			Vector3 rayOrigin = new Vector3 (transform.position.x, transform.position.y - 0.7f, transform.position.z);
			Ray ray = new Ray (rayOrigin, target.position - rayOrigin);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 50, layerMask.value)) {
				if (hit.transform.tag == "AiPedestrian") {
					user_input.Locking = hit.transform;
				}
				if (hit.transform.tag == "AiEnemy" && !hit.transform.gameObject.GetComponent<AiCombat>().Dead) {
					user_input.Locking = hit.transform;
				}
			}
		} 
		x += CrossPlatformInputManager.GetAxis ("HorizontalLook");
		// Vertical look input is scaled to a tenth; horizontal input is not.
		y -= CrossPlatformInputManager.GetAxis ("VerticalLook") / 10;

		// Look input beyond 0.5 either way, or not aiming, drops the lock, so the player can break
		// away from a target.
		if (CrossPlatformInputManager.GetAxis ("HorizontalLook") > 0.5f || CrossPlatformInputManager.GetAxis ("HorizontalLook") < -0.5f ||
			CrossPlatformInputManager.GetAxis ("VerticalLook") > 0.5f || CrossPlatformInputManager.GetAxis ("VerticalLook") < -0.5f || !user_input.Aiming) {
			user_input.Locking = null;
		}

		if (!plAtts.isAiming) {
			y = ClampAngle (y, yMin, yMax);
		} else {
			y = ClampAngle (y, yMinAiming, yMaxAiming);
		}

		targDistV = distV;
		float targXRot = x;
		stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		// In cover, pitch gets the cover limits on top of the mode clamp, and yaw eases at a fixed
		// rate of 20.
		if (stateInfo.tagHash == _coverIdleTag || stateInfo.tagHash == _coverWalkTag) 
		{
			y = ClampAngle (y, yMinCover, yMaxCover);
			targXRot = x; 
			curXRot = Mathf.LerpAngle (curXRot, targXRot, Time.deltaTime * 20);
			// rechts
			if (stateInfo.shortNameHash == _RUpIdleState || stateInfo.shortNameHash == _RCrouchIdleState || stateInfo.shortNameHash == _CoverUpWalkLeftState || stateInfo.shortNameHash == _CoverCrouchWalkLeftState) 
			{
				if (!user_input.Fire2Press) 
				{
					targDistV = distVCover;
				} 
				else 
				{
					targDistV = distVZoom;
				}
			} 
			// links
			else if (stateInfo.shortNameHash == _LUpIdleState || stateInfo.shortNameHash == _LCrouchIdleState || stateInfo.shortNameHash == _CoverUpWalkRightState || stateInfo.shortNameHash == _CoverCrouchWalkRightState) 
			{
				if (!user_input.Fire2Press) 
				{
					// The L states mirror the offset across the player, so with the defaults x
					// 0.79 becomes -0.79.
					targDistV = new Vector3 (-distVCover.x, distVCover.y, distVCover.z);
				} 
				else 
				{
					targDistV = new Vector3 (-distVZoom.x, distVZoom.y, distVZoom.z);
				}
			}
			curDistV = Vector3.Lerp (curDistV, targDistV, Time.deltaTime * curDistVSmooth);
		} 
		else if (stateInfo.tagHash == _lookRightTag || stateInfo.tagHash == _lookLeftTag) 
		{
			// links
			if (stateInfo.tagHash == _lookLeftTag) 
			{
				// Look-left uses the unmirrored offset and look-right the mirrored one, the
				// reverse of the cover grouping.
				if (!user_input.Fire2Press) 
				{
					targDistV = distVCover;
				} 
				else 
				{
					targDistV = distVZoom;
				}
			} 
			// rechts
			else if (stateInfo.tagHash == _lookRightTag) 
			{
				if (!user_input.Fire2Press) 
				{
					targDistV = new Vector3 (-distVCover.x, distVCover.y, distVCover.z);
				} 
				else 
				{
					targDistV = new Vector3 (-distVZoom.x, distVZoom.y, distVZoom.z);
				}
			}
			curDistV = Vector3.Lerp (curDistV, targDistV, Time.deltaTime * curDistVSmooth);
			curXRot = Mathf.LerpAngle (curXRot, targXRot, Time.deltaTime * 20);
		} 
		else 
		{
			// Elsewhere the offset is distV, or distVZoom while Fire2 is held, and yaw eases at
			// smoothRotationX.
			if (user_input.Fire2Press) 
			{
				targDistV = distVZoom;
			}
			curDistV = Vector3.Lerp (curDistV, targDistV, Time.deltaTime * curDistVSmooth);
			curXRot = Mathf.LerpAngle (curXRot, targXRot, Time.deltaTime * smoothRotationX);
		}

        Quaternion rotation = Quaternion.Euler(y, curXRot, 0);
        // Roll stays 0; the offset is turned by the camera's rotation and added to the player's
        // position.
        Vector3 targetPos = rotation * curDistV + player.position;

		// The linecast starts 0.2 units from the player toward the camera, so it does not begin
		// inside the player. On a hit not tagged Player, and only while the Animator's Aim is off,
		// the camera moves to the hit's x and z but keeps its height.
		Vector3 playerPos = (targetPos - player.position).normalized * 0.2f + player.position;
		RaycastHit playerHit;
		playerHit = new RaycastHit();

		if (Physics.Linecast (playerPos, targetPos, out playerHit) && !anim.GetBool ("Aim") && playerHit.transform.tag != "Player") 
		{
			targetPos = new Vector3 (playerHit.point.x, targetPos.y, playerHit.point.z);
		} 

        transform.rotation = rotation;
		transform.position = targetPos;
		moveReference.rotation = rotation;
		// moveReference shares the camera's rotation and sits curDistV.x back from it along world
		// x.
		moveReference.position = targetPos - new Vector3 (curDistV.x, 0, 0);

		if (user_input.Fire2Press) 
		{
			// SmoothDamp eases zoomLevel to 0 while Fire2 is held and back to 1 otherwise, over
			// about zoomSpeed seconds.
			zoomLevel = Mathf.SmoothDamp (zoomLevel, 0f, ref zoomLevel_V, zoomSpeed);
		}
		else
		{
			zoomLevel = Mathf.SmoothDamp (zoomLevel, 1f, ref zoomLevel_V, zoomSpeed);
		}
		// With the default zoomFov of 24 and a starting FOV of 60, a zoomLevel of 0.5 gives 42.
		Camera.main.fieldOfView = Mathf.Lerp (zoomFov, defFov, zoomLevel);

		// The look rotation points from one unit above the target (its body, as an AI aims) back to
		// the camera, so 180 is added to yaw and its pitch is turned around (wrapped to -180..180).
		// Pitch is raised by 1, or by 2 in a shootout.
		if (user_input.Locking != null) {
			Quaternion lookQuat = Quaternion.LookRotation (transform.position - new Vector3 (user_input.Locking.position.x, user_input.Locking.position.y + 1, user_input.Locking.position.z));
			x = lookQuat.eulerAngles.y;
			x += 180;
			y = Mathf.DeltaAngle (lookQuat.eulerAngles.x, 0);
			if(Player.instance.IsInShootout) y += 2;
			else y++;
		}
	}

	/// <summary>
	/// Wraps once, and only when the angle is beyond ±360, then clamps. With the default limits,
	/// 370 becomes 10, while 300 is left unwrapped and clamps to 55.
	/// </summary>
	private static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}

}
