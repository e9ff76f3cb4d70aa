/*
 * Drives one traffic car or pedestrian. FixedUpdate moves it forward, ramps its speed and turns it
 * in fixed steps toward waypoints, while a coroutine scans other agents and the player ahead of it
 * to stop it. Waypoint triggers set how far to turn. Collisions and Damage push the agent into a
 * crashed state through CrashAi. DisableAiSwitch switches the script off at a distance and can
 * return the agent to its spawn pose. A pedestrian drives two Animation components, one from each
 * of its first two LOD levels, and sets both to the same clips.
 */
using System.Collections;
using UnityEngine;

public class AiManager : MonoBehaviour
{
	public bool IsVehicle = true;
	public int CarType = 1;
	public int CarSkin;
	/// <summary>
	/// Distance from the player beyond which FixedUpdate disables the script; it is checked only
	/// while LOD reports level -1.
	/// </summary>
	public int DeactivateScriptDistance = 81;
	/// <summary>
	/// Exclusive upper bound on the random forward offset that ResetPosition adds; the int overload
	/// of Random.Range gives 0 to 49 for the default 50.
	/// </summary>
	public int FowardRandomness = 50;
	public int CollisionDetectedWithin = 10;
	/// <summary>
	/// Hits left before Damage crashes the agent. CrashAi also uses it: a pedestrian is thrown only
	/// above 0, and a vehicle shows fire only at 0 or below.
	/// </summary>
	public int HealthOrVehicleArmor = 2;
	public float CurrentSpeed;
	public float MaxSpeed = 5f;
	public float TurningSpeed = 2f;
	/// <summary>
	/// When true, speed jumps straight to MaxSpeed, and braking removes 100 per step instead of
	/// ramping down.
	/// </summary>
	public bool InstantMaxSpeed;
	public bool ParkedOrIdle;
	/// <summary>
	/// Set by CrashAi and cleared only by ResetAi; while it is set, FixedUpdate no longer moves the
	/// agent.
	/// </summary>
	public bool CrashedOrStopped;
	
	// GameObjects
	public GameObject CashStack;
	public GameObject EngineSmokeParticles;
	public GameObject EngineFireParticles;
	public GameObject CollidersHolder;
	public GameObject BikeGuy;
	
	[HideInInspector]public GameObject ReplacedCar;
	[HideInInspector]public GameObject[] AIcars;
	[HideInInspector]public GameObject[] AIPedestrians;
	[HideInInspector]public Rigidbody RB;
	[HideInInspector]public QuickLod.LodObjectReplacement LOD;
	/// <summary>
	/// CheckCollision skips any car with the same CarID as if it were itself, so each vehicle needs
	/// its own value.
	/// </summary>
	[HideInInspector]public int CarID = 1;
	[HideInInspector]public bool BikeGuyFell;
	
	private SetupAndUserInput user_input;
	private WaypointInfo WI;
	private Animation PedestrianAnimationComponent;
	private Animation PedestrianAnimationComponentLOD;
	private GameObject LastCollidedWaypoint;
	private GameObject NextWaypoint;
	private bool CollisionDetected;
	private bool GoingToCrash;
	/// <summary>
	/// WpSecondCheck marks that a second turn toward NextWaypoint is pending; WpCanSecondCheck is
	/// set once the first turn ends.
	/// </summary>
	private bool WpSecondCheck;
	private bool WpCanSecondCheck;
	private bool TurnLeft;
	private bool TurnRight;
	private Vector3 OriginalStartPosition;
	private Vector3 OriginalStartRotation;
	private int FrameSkipTimer;
	private int FrameSkipping;
	private int OriginalHealthOrVehicleArmor;
	/// <summary>
	/// Interval between CheckCollision launches, drawn once in Start from 0.7 to 1.1 seconds of
	/// accumulated step time.
	/// </summary>
	private float AddRandomnessToTimer;
	private float CheckCollisionTimer;
	/// <summary>
	/// Turn left to make, in degrees: positive while turning left, negative while turning right,
	/// and set to exactly 1 when a turn ends.
	/// </summary>
	private float turning_degree;
	private float PedestrianUsingGravityTimer;
	private float PedestrianCrashYPosition;

	/// <summary>
	/// Caches LOD and Rigidbody. A pedestrian needs at least two LOD entries, each with an
	/// Animation somewhere in its children, inactive ones included.
	/// </summary>
	public void Awake ()
	{
		LOD = GetComponent<QuickLod.LodObjectReplacement>();
		RB = GetComponent<Rigidbody>();
		if (IsVehicle == false)
		{
			Animation[] animation_components_array_lod1 = LOD.Lods[0].Lod.GetComponentsInChildren<Animation>(true);
			Animation[] animation_components_array_lod2 = LOD.Lods[1].Lod.GetComponentsInChildren<Animation>(true);
			PedestrianAnimationComponent = animation_components_array_lod1[0];
			PedestrianAnimationComponentLOD = animation_components_array_lod2[0];
		}
	}
	
	private void Start ()
	{
		user_input = MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>();
		// Records armor and spawn pose so that ResetAi and ResetPosition can restore them.
		OriginalHealthOrVehicleArmor = HealthOrVehicleArmor;
		OriginalStartPosition = transform.position;
		OriginalStartRotation = transform.eulerAngles;
		if (EngineSmokeParticles != null)
		{
			EngineSmokeParticles.SetActive(false);
		}
		if (EngineFireParticles != null)
		{
			EngineFireParticles.SetActive(false);
		}
		
		if (ParkedOrIdle == true)
		{
			enabled = false;
			return;
		}
		
		// An agent that spawns more than 80 units from the player starts disabled. The player is
		// then also more than 30 units from the spawn point, so DisableAiSwitch resets the agent
		// and shifts it forward.
		if (Vector3.Distance(transform.position, MainManager.instance.CurrentPlayerGameObject.transform.position) > 80f)
		{
			DisableAiSwitch(false);
		}
		
		AddRandomnessToTimer = Random.Range(0.7f, 1.1f);
	}

	/// <summary>
	/// Switches the script on or off for distance culling. Enabling restores colliders, except on
	/// crashed pedestrians. Disabling while the player is more than 30 units from spawn resets the
	/// agent and moves it back to spawn. Crashed pedestrians are then posed at their death clip.
	/// </summary>
	public void DisableAiSwitch(bool BOOL)
	{
		enabled = BOOL;
		if (BOOL == true)
		{
			if (IsVehicle == true)
			{
				CollidersHolder.SetActive(true);
			}
			else
			{
				if (CrashedOrStopped == false)
				{
					CollidersHolder.SetActive(true);
				}
			}
		}
		
		// The reset runs before the death-pose block below. ResetAi clears CrashedOrStopped, so a
		// pedestrian that was reset is not posed as dead again.
		if (BOOL == false && Vector3.Distance(MainManager.instance.CurrentPlayerGameObject.transform.position, OriginalStartPosition) > 30f)
		{
			ResetAi();
			ResetPosition();
		}
		
		if (IsVehicle == false && CrashedOrStopped == true)
		{
			// Either component may hold the death clip, because CrashAi plays it only on the
			// visible level but assigns it to both. Jumping to time 10 with ClampForever holds the
			// clip's pose without looping.
			if (PedestrianAnimationComponent.clip.name == "death backward" || PedestrianAnimationComponentLOD.clip.name == "death backward")
			{
				PedestrianAnimationComponent["death backward"].time = 10f;
				PedestrianAnimationComponentLOD["death backward"].time = 10f;
			}
			else if (PedestrianAnimationComponent.clip.name == "death forward" || PedestrianAnimationComponentLOD.clip.name == "death forward")
			{
				PedestrianAnimationComponent["death forward"].time = 10f;
				PedestrianAnimationComponentLOD["death forward"].time = 10f;
			}
			else
			{
				PedestrianAnimationComponent.Play("death forward");
				PedestrianAnimationComponent.clip = PedestrianAnimationComponent.GetClip("death forward");
				PedestrianAnimationComponent["death forward"].time = 10f;
				
				PedestrianAnimationComponentLOD.Play("death forward");
				PedestrianAnimationComponentLOD.clip = PedestrianAnimationComponentLOD.GetClip("death forward");
				PedestrianAnimationComponentLOD["death forward"].time = 10f;
			}
			
			PedestrianAnimationComponent.wrapMode = WrapMode.ClampForever;
			PedestrianAnimationComponentLOD.wrapMode = WrapMode.ClampForever;
		}
	}

	private void FixedUpdate ()
	{
		// Setting enabled to false here does not end this call; the rest of the step still runs
		// once.
		if (LOD.CurrentLodLevel == -1)
		{
			if (Vector3.Distance(transform.position, MainManager.instance.CurrentPlayerGameObject.transform.position) > DeactivateScriptDistance)
			{
				enabled = false;
			}
		}
		
		if (MainManager.instance.Paused == false)
		{
			if (WpSecondCheck == true)
			{
				if (WpCanSecondCheck == true)
				{
					if (turning_degree == 1f)
					{
						WpSecondCheck = false;
						WaypointCalculateDegrees(NextWaypoint);
					}
				}
			}
			
			// Braking runs on every step, not only on processed ones. A detected blocker only
			// stops the agent, while a pending crash also calls CrashAi once speed reaches 0. For
			// example, from speed 5 with a 0.02 second step, braking removes 0.2 per step and
			// stops after 25 steps.
			if (GoingToCrash == true || CollisionDetected == true)
			{
				if (InstantMaxSpeed == false)
				{
					CurrentSpeed -= Time.deltaTime * 10f;
				}
				else
				{
					CurrentSpeed -= 100f;
				}
				
				if (CurrentSpeed <= 0f)
				{
					CurrentSpeed = 0f;
					if (GoingToCrash == true)
					{
						GoingToCrash = false;
						CrashAi();
					}
				}
			}
			
			if (CrashedOrStopped == false)
			{
				// With FrameSkipping 3, the timer must reach 4, so the work below runs on every
				// fourth step; with 0 it runs on every step.
				FrameSkipTimer++;
				if (FrameSkipTimer > FrameSkipping)
				{
					FrameSkipTimer = 0;
					
					if (IsVehicle == true)
					{
						if (LOD.CurrentLodLevel >= 2)
						{
							FrameSkipping = 3;
						}
						else
						{
							FrameSkipping = 0;
						}
					}
					else
					{
						if (LOD.CurrentLodLevel >= 1)
						{
							FrameSkipping = 3;
						}
						else
						{
							FrameSkipping = 0;
						}
					}
					
					// Only agents at LOD 0 are simulated by physics; the others are moved
					// kinematically by Translate.
					if (LOD.CurrentLodLevel == 0)
					{
						RB.isKinematic = false;
					}
					else
					{
						RB.isKinematic = true;
					}
				
					// Time is added only on processed steps, so skipping steps stretches the real
					// time between scans.
					CheckCollisionTimer += Time.deltaTime;
					if (CheckCollisionTimer > AddRandomnessToTimer)
					{
						CheckCollisionTimer = 0f;
						StartCoroutine(CheckCollision());
					}
					
					// Speed rises by 3 units per second up to MaxSpeed, and can pass it by one
					// step's increment.
					if (GoingToCrash == false && CollisionDetected == false)
					{
						if (InstantMaxSpeed == false)
						{
							if (CurrentSpeed < MaxSpeed)
							{
								CurrentSpeed += Time.deltaTime * 3f;
							}
						}
						else
						{
							CurrentSpeed = MaxSpeed;
						}
					}
							
					if (CurrentSpeed > 0f || CurrentSpeed < 0f)
					{
						transform.Translate(Vector3.forward * (1f * CurrentSpeed * Time.deltaTime));
						if (IsVehicle == false)
						{
							// Checking IsPlaying first stops the walk clip from restarting every
							// step.
							if (PedestrianAnimationComponent.IsPlaying("walk") == false)
							{
								PedestrianAnimationComponent.Play("walk");
								PedestrianAnimationComponentLOD.Play("walk");
								PedestrianAnimationComponent.clip = PedestrianAnimationComponent.GetClip("walk");
								PedestrianAnimationComponentLOD.clip = PedestrianAnimationComponentLOD.GetClip("walk");
								PedestrianAnimationComponent.wrapMode = WrapMode.Loop;
								PedestrianAnimationComponentLOD.wrapMode = WrapMode.Loop;
							}
						}
					}
					else
					{
						if (IsVehicle == false)
						{
							if (PedestrianAnimationComponent.IsPlaying("idle1") == false)
							{
								PedestrianAnimationComponent.Play("idle1");
								PedestrianAnimationComponentLOD.Play("idle1");
								PedestrianAnimationComponent.wrapMode = WrapMode.Loop;
								PedestrianAnimationComponentLOD.wrapMode = WrapMode.Loop;
							}
						}
					}
					
					// Turning pauses while a blocker is detected. For example, with turning_degree
					// 5 and TurningSpeed 2, the value goes 5, 3, 1, -1: three steps turn 6
					// degrees, then the turn ends and the marker 1 is set.
					if (CollisionDetected == false)
					{
						if (TurnLeft == true && turning_degree >= 0f)
						{
							transform.Rotate(0, TurningSpeed * -1f, 0);
							turning_degree -= TurningSpeed;
							if (turning_degree <= 0f)
							{
								TurnLeft = false;
								TurnRight = false;
								turning_degree = 1f;
								if (WpSecondCheck == true)
								{
									WpCanSecondCheck = true;
								}
							}
							// LookAt followed by zeroing pitch and roll keeps only the heading
							// toward NextWaypoint, so the agent ends each turn facing it.
							if (TurnRight == false && TurnLeft == false)
							{
								transform.LookAt(NextWaypoint.transform);
								transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
							}
						}
						else if (TurnRight == true && turning_degree <= 0f)
						{
							transform.Rotate(0, TurningSpeed, 0);
							turning_degree += TurningSpeed;
							if (turning_degree >= 0f)
							{
								TurnLeft = false;
								TurnRight = false;
								turning_degree = 1f;
								if (WpSecondCheck == true)
								{
									WpCanSecondCheck = true;
								}
							}
							if (TurnRight == false && TurnLeft == false)
							{
								transform.LookAt(NextWaypoint.transform);
								transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
							}
						}
					}
				}
			}
			else
			{
				// A pedestrian thrown by CrashAi keeps its colliders off while falling. After 6
				// seconds of step time, its body becomes kinematic and gravity is turned off.
				if (IsVehicle == false)
				{
					if (RB.useGravity == true)
					{
						CollidersHolder.SetActive(false);
						PedestrianUsingGravityTimer += Time.deltaTime;
						if (PedestrianUsingGravityTimer > 6f)
						{
							PedestrianUsingGravityTimer = 0f;
							RB.isKinematic = true;
							RB.useGravity = false;
						}
						if (transform.position.y < PedestrianCrashYPosition)
						{
							transform.position = new Vector3(transform.position.x, PedestrianCrashYPosition - 10f, transform.position.z);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Checks one other agent per frame, so a list of N agents takes about N frames, then checks
	/// the player. Something counts as a blocker when it is within about 45.6 degrees of forward
	/// (dot above 0.7) and closer than CollisionDetectedWithin. The first hit sets
	/// CollisionDetected, which is cleared only if the whole pass finds nothing.
	/// </summary>
	private IEnumerator CheckCollision ()
	{
		bool FoundCollision = false;
		Vector3 toTargetn;
		float nnm;
		if (IsVehicle == true)
		{
			for (int i = 0; i < AIcars.Length; i++)
			{
				if (AIcars[i] != null)
				{
					AiManager script = AIcars[i].GetComponent<AiManager>();
					if (script.enabled == true)
					{
						if (CarID != AIcars[i].GetComponent<AiManager>().CarID)
						{
							toTargetn = (AIcars[i].transform.position - transform.position).normalized;
							nnm = Vector3.Dot(toTargetn, transform.forward);
							
							if (nnm > 0.7f)
							{
								if (Vector3.Distance(transform.position, AIcars[i].transform.position) < CollisionDetectedWithin)
								{
									FoundCollision = true;
									CollisionDetected = true;
									break;
								}
							}
						}
					}
				}
				yield return null;
			}
			yield return null;
		}
		else
		{
			for (int i = 0; i < AIPedestrians.Length; i++)
			{
				if (AIPedestrians[i] != null)
				{
					AiManager script = AIPedestrians[i].GetComponent<AiManager>();
					if (script.enabled == true)
					{
						// No self check is needed here: the agent's offset from itself is zero,
						// normalizes to zero and gives a dot of 0, which fails the test.
						toTargetn = (AIPedestrians[i].transform.position - transform.position).normalized;
						nnm = Vector3.Dot(toTargetn, transform.forward);
						
						if (nnm > 0.7f)
						{
							if (Vector3.Distance(transform.position, AIPedestrians[i].transform.position) < CollisionDetectedWithin)
							{
								FoundCollision = true;
								CollisionDetected = true;
								break;
							}
						}
					}
				}
				yield return null;
			}
			yield return null;
		}
		
		yield return null;
		// The player is checked even when an agent was already found.
		toTargetn = (MainManager.instance.CurrentPlayerGameObject.transform.position - transform.position).normalized;
		nnm = Vector3.Dot(toTargetn, transform.forward);
		if (nnm > 0.7f)
		{
			if (Vector3.Distance(transform.position, MainManager.instance.CurrentPlayerGameObject.transform.position) < CollisionDetectedWithin)
			{
				FoundCollision = true;
				CollisionDetected = true;
			}
		}
			
		if (FoundCollision == false)
		{
			CollisionDetected = false;
		}
	}
	
	/// <summary>
	/// Returns crash, turn, waypoint and armor state to start values and hides the engine effects.
	/// Pedestrians get back the X and Z rotation freeze that CrashAi removes. Speed, position and
	/// Rigidbody flags are not changed.
	/// </summary>
	public void ResetAi ()
	{
		if (EngineSmokeParticles != null)
		{
			EngineSmokeParticles.SetActive(false);
		}
		if (EngineFireParticles != null)
		{
			EngineFireParticles.SetActive(false);
		}
		
		CheckCollisionTimer = 0f;
		turning_degree = 0f;
		CollisionDetected = false;
		CrashedOrStopped = false;
		GoingToCrash = false;
		TurnLeft = false;
		TurnRight = false;
		WpSecondCheck = false;
		WpCanSecondCheck = false;
		HealthOrVehicleArmor = OriginalHealthOrVehicleArmor;
		if (IsVehicle == false)
		{	
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		}
	}
	
	/// <summary>
	/// Example: with FowardRandomness 50, the agent ends 0 to 49 units ahead of its spawn point,
	/// along its spawn facing.
	/// </summary>
	public void ResetPosition ()
	{
		transform.position = OriginalStartPosition;
		transform.eulerAngles = OriginalStartRotation;
		transform.Translate(Vector3.forward * Random.Range(0, FowardRandomness));
	}

	/// <summary>
	/// Marks the agent parked and turns off its updates; pedestrians loop idle on both animation
	/// components.
	/// </summary>
	public void IdleOrParkAI ()
	{
		ParkedOrIdle = true;
		enabled = false;
		if (IsVehicle == false)
		{
			PedestrianAnimationComponent.Play("idle1");
			PedestrianAnimationComponentLOD.Play("idle1");
			PedestrianAnimationComponent.wrapMode = WrapMode.Loop;
			PedestrianAnimationComponentLOD.wrapMode = WrapMode.Loop;
		}
	}

	public void CrashAi ()
	{
		CrashedOrStopped = true;
		if (IsVehicle == false)
		{
			if (user_input == null)
			{
				user_input = MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>();
			}
			if (user_input != null)
			{
				user_input.Locking = null;
			}
			
			Vector3 toTargetn = (MainManager.instance.CurrentPlayerGameObject.transform.position - transform.position).normalized;
			float nnm = Vector3.Dot(toTargetn, transform.forward);
			// If the player is within about 45.6 degrees in front, the pedestrian plays the
			// backward death, otherwise the forward one. Only the visible component plays it, but
			// both store the clip so DisableAiSwitch can read it.
			if (nnm > 0.7f)
			{
				if (LOD.CurrentLodLevel >= 1)
				{
					PedestrianAnimationComponentLOD.Play("death backward");
				}
				else
				{
					PedestrianAnimationComponent.Play("death backward");
				}
				PedestrianAnimationComponent.clip = PedestrianAnimationComponent.GetClip("death backward");
				PedestrianAnimationComponentLOD.clip = PedestrianAnimationComponentLOD.GetClip("death backward");
			}
			else
			{
				if (LOD.CurrentLodLevel >= 1)
				{
					PedestrianAnimationComponentLOD.Play("death forward");
				}
				else
				{
					PedestrianAnimationComponent.Play("death forward");
				}
				PedestrianAnimationComponent.clip = PedestrianAnimationComponent.GetClip("death forward");
				PedestrianAnimationComponentLOD.clip = PedestrianAnimationComponentLOD.GetClip("death forward");
			}
			
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			// Damage calls CrashAi only at 0 or below. So only crashes reached another way, such
			// as a car contact, throw the body and arm the fall branch in FixedUpdate.
			if (HealthOrVehicleArmor > 0)
			{
				PedestrianCrashYPosition = transform.position.y;
				RB.isKinematic = false;
				RB.useGravity = true;
				RB.AddRelativeForce(transform.up * 50000);
				RB.AddRelativeTorque(transform.forward * 90000);
				RB.AddRelativeTorque(transform.right * Random.Range( -100000, 100000));
			}
			
			PedestrianAnimationComponent.wrapMode = WrapMode.ClampForever;
			PedestrianAnimationComponentLOD.wrapMode = WrapMode.ClampForever;
		}
		else
		{
			if (HealthOrVehicleArmor <= 0)
			{
				if (EngineFireParticles != null)
				{
					EngineFireParticles.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Example: with armor 2, the second Damage(1) crashes the agent. Later hits only lower the
	/// value further, because CrashedOrStopped is then set.
	/// </summary>
	public void Damage (int dam)
	{
		HealthOrVehicleArmor -= dam;
		if (HealthOrVehicleArmor <= 0 && CrashedOrStopped == false)
		{
			if (BikeGuy != null)
			{
				StartCoroutine(AiGuyFalling());
			}
			
			if (IsVehicle == false)
			{
				CollidersHolder.SetActive(false);
				GameObject CashStackObj = (GameObject)Instantiate(CashStack);
				CashStackObj.transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
			}
			CrashAi();
		}
	}

	/// <summary>
	/// Contact with a car sets GoingToCrash, so FixedUpdate brakes and then crashes the agent.
	/// Contact with the player parks the agent. A moving vehicle that hits a pedestrian crashes it;
	/// any other pedestrian contact idles both.
	/// </summary>
	private void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.tag == "AiCar" || other.gameObject.tag == "PlayerCar")
		{
			if (CrashedOrStopped == false)
			{
				if (ParkedOrIdle == false && IsVehicle == true)
				{
					MainManager.instance.SM.PlayCarHonk();
					if (BikeGuy != null)
					{
						StartCoroutine(AiGuyFalling());
					}
				}
				GoingToCrash = true;
				if (EngineSmokeParticles != null)
				{
					EngineSmokeParticles.SetActive(true);
				}
			}
		}
		
		if (other.gameObject.tag == "Player")
		{
			if (CrashedOrStopped == false)
			{
				if (ParkedOrIdle == false)
				{
					IdleOrParkAI();
				}
			}
		}
		
		if (other.gameObject.tag == "AiPedestrian")
		{
			AiManager other_script = other.gameObject.GetComponent<AiManager>();
			if (other_script.CrashedOrStopped == false)
			{
				if (CrashedOrStopped == false && IsVehicle == true)
				{
					other_script.CrashAi();
				}
				else
				{
					other_script.IdleOrParkAI();
					IdleOrParkAI();
				}
			}
		}
	}
	
	/// <summary>
	/// Entering the same waypoint again is ignored. The first turn is calculated with no target,
	/// and NextWaypoint is stored afterward for the pending second check in FixedUpdate.
	/// </summary>
	private void OnTriggerEnter (Collider other)
	{
		if (other.tag == "AiWaypoints" )
		{
			if (other.gameObject != LastCollidedWaypoint)
			{
				WI = other.GetComponent<WaypointInfo>();
				LastCollidedWaypoint = other.gameObject;
				WpSecondCheck = true;
				WaypointCalculateDegrees();
				
				NextWaypoint = WI.NextWaypoint;
			}
		}
	}
	
	/// <summary>
	/// Positive degrees start a left turn; zero or negative start a right turn.
	/// </summary>
	private void WaypointCalculateDegrees (GameObject Waypoint = null)
	{
		turning_degree = WI.CalculateDegrees(transform, Waypoint);
		if (turning_degree > 0f)
		{
			TurnLeft = true;
		}
		else
		{
			TurnRight = true;
		}
	}

	/// <summary>
	/// Sets the rider's Fall flag, then after 2.5 seconds hides the rider and records BikeGuyFell.
	/// </summary>
	private IEnumerator AiGuyFalling ()
	{
		BikeGuy.GetComponent<Animator>().SetBool("Fall", true);
		yield return new WaitForSeconds(2.5f);
		BikeGuy.SetActive(false);
		BikeGuyFell = true;
	}
}
