/*
 * Runs one enemy in a shootout. Update turns it toward the player, checks line of sight with a
 * forward ray every 2 to 2.5 seconds, and fires on a timer while the player is seen. FireWeapon
 * casts a slightly spread ray that lowers the player's armor first, then health. Damage kills the
 * enemy and drops ammo. When every enemy listed on Player is dead, it pays a reward and shows the
 * finished popup.
 */
using System.Collections;
using UnityEngine;

public class EnemyGangster : MonoBehaviour
{
	public bool CanSeePlayer;
	public bool Dead;
	public int Health = 2;
	public int CurrentWeapon = 1;
	public float ShootingTimerDelay = 1f;
	public GameObject AmmoDrop;
	public GameObject Colliders;
	public GameObject Character;
	[HideInInspector]public Animator GangsterAnimator;
	[HideInInspector]public int GangsterIndex;
	private float ShootingTimer;
	
	public GameObject Pistol;
	public GameObject Shotgun;
	public GameObject TommyGun;
	[HideInInspector] public GameObject MuzzleFlash;
	
	private float CheckRayTimer;
	private float RandomTimeCheck;
	
	private SetupAndUserInput user_input;

	private void Start ()
	{
		if (GameObject.FindGameObjectWithTag("Player") != null)
		{
			user_input = GameObject.FindGameObjectWithTag("Player").GetComponent<SetupAndUserInput>();
		}
		
		// The int overload excludes 3, so this picks only 1 (pistol) or 2 (tommy gun).
		CurrentWeapon = Random.Range(1, 3);
		
		GangsterAnimator = Character.GetComponent<Animator>();
		GangsterAnimator.SetBool("Idle", false);
		if (CurrentWeapon == 1)
		{
			GangsterAnimator.SetBool("PistolIdle", true);
		}
		if (CurrentWeapon == 2)
		{
			GangsterAnimator.SetBool("RifleIdle", true);
		}
		SetWeapon();
		
		// Example: a delay of 1 becomes 0.75 to 1.25, and weapon 2 then uses two thirds of that,
		// about 0.5 to 0.83.
		ShootingTimerDelay = Random.Range(ShootingTimerDelay - ShootingTimerDelay / 4f, ShootingTimerDelay + ShootingTimerDelay / 4f);
		if (CurrentWeapon == 2)
		{
			ShootingTimerDelay = ShootingTimerDelay / 3f * 2f;
		}
		
		RandomTimeCheck = Random.Range(0f, 0.5f);
	}
	
	/// <summary>
	/// Hides all three guns, shows the one for CurrentWeapon (1 pistol, 2 tommy gun, 3 shotgun) and
	/// takes its child named MuzzleFlash.
	/// </summary>
	private void SetWeapon ()
	{
		Pistol.SetActive(false);
		Shotgun.SetActive(false);
		TommyGun.SetActive(false);
		
		if (CurrentWeapon == 1)
		{
			Pistol.SetActive(true);
			MuzzleFlash = Pistol.transform.Find("MuzzleFlash").gameObject;
		}
		if (CurrentWeapon == 2)
		{
			TommyGun.SetActive(true);
			MuzzleFlash = TommyGun.transform.Find("MuzzleFlash").gameObject;
		}
		if (CurrentWeapon == 3)
		{
			Shotgun.SetActive(true);
			MuzzleFlash = Shotgun.transform.Find("MuzzleFlash").gameObject;
		}
	}

	public void Damage (int Dam)
	{
		Health -= Dam;
		Debug.Log("Gangster got hit! Health: " + Health);
		if (Health <= 0 && Dead == false)
		{
			MainManager.instance.SM.PlayDeath();
			
			if (user_input == null && GameObject.FindGameObjectWithTag("Player") != null)
			{
				user_input = GameObject.FindGameObjectWithTag("Player").GetComponent<SetupAndUserInput>();
			}
			if (user_input != null)
			{
				user_input.Locking = null;
			}
			
			Dead = true;
			// This clears every animator flag, Die included, so Die must be set after it.
			TurnOffAllAnimations();
			Colliders.SetActive(false);
			// Disabling the script stops Update, but FinishShootout still runs, because coroutines
			// continue on a disabled behaviour.
			enabled = false;
			GangsterAnimator.SetBool("Die", true);
			
			bool all_dead = true;
			for (int i = 0; i < Player.instance.Enemies.Length; i++)
			{
				if (Player.instance.Enemies[i].GetComponent<EnemyGangster>().Dead == false)
				{
					all_dead = false;
				}
			}
			
			GameObject GngAmmoDrop = (GameObject)Instantiate(AmmoDrop);
			GngAmmoDrop.transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
			// Pistol enemies put 10 in the first slot and tommy gun enemies put 20 in the second;
			// weapon 3 keeps the prefab's counts.
			if (CurrentWeapon == 1)
			{
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[0] = 10;
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[1] = 0;
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[2] = 0;
			}
			if (CurrentWeapon == 2)
			{
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[0] = 0;
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[1] = 20;
				GngAmmoDrop.GetComponent<AmmoBox>().magzInBox[2] = 0;
			}
			
			if (all_dead == true)
			{
				Debug.Log("All Enemies dead");
				// Example: with the player at health 60, the reward is 160.
				Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("Mission finished! Reward: " + (100 + Player.instance.Health), 2f);
				MainManager.instance.AddSoftCurrency(100 + Player.instance.Health);
				MainManager.instance.SM.PlayEarnedMoney();
				StartCoroutine(FinishShootout());
			}
		}
	}
	
	public void TurnOffAllAnimations ()
	{
		GangsterAnimator.SetBool("Die", false);
		GangsterAnimator.SetBool("Idle", false);
		GangsterAnimator.SetBool("PistolIdle", false);
		GangsterAnimator.SetBool("PistolWalk", false);
		GangsterAnimator.SetBool("PistolStrafeLeft", false);
		GangsterAnimator.SetBool("PistolStrafeRight", false);
		GangsterAnimator.SetBool("RifleIdle", false);
		GangsterAnimator.SetBool("RifleWalk", false);
		GangsterAnimator.SetBool("RifleStrafeLeft", false);
		GangsterAnimator.SetBool("RifleStrafeRight", false);
		GangsterAnimator.SetBool("EnterCar", false);
	}
	
	public void SetCorrectYPosition ()
	{
		transform.position = new Vector3(transform.position.x, -0.5f, transform.position.z);
	}
	
	public void FireWeapon ()
	{
		if (CurrentWeapon == 1)
		{
			MainManager.instance.SM.PlayPistolSound();
		}
		if (CurrentWeapon == 2)
		{
			MainManager.instance.SM.PlayTommyGunSound();
		}
		if (CurrentWeapon == 3)
		{
			MainManager.instance.SM.PlayShotgunSound();
		}
		
		MuzzleFlash.GetComponent<ParticleSystem>().Play();
		Vector3 rayOrigin = transform.position;
		rayOrigin.y += 1.5f;
		
		// The shot's random offset is at most 1.5 against 15 forward, so it strays at most about
		// 5.7 degrees.
		Vector3 rayDirection = (Vector3)(Random.insideUnitCircle * 1.5f);
        rayDirection.z = 15;
        rayDirection = transform.TransformDirection(rayDirection.normalized);
		
		Ray RayAim = new Ray(rayOrigin, rayDirection);
		RaycastHit RayAim_hit;
		
		if (Physics.Raycast(RayAim, out RayAim_hit, 50f))
		{
			// A hit is matched here by object name; Update matches by tag.
			if (RayAim_hit.transform.name == "Player")
			{
				MainManager.instance.SM.PlayBodyHit();
				MainManager.instance.SpawnPooledImpactEffect(RayAim_hit.point, rayOrigin, 4);
				// Damage is 1 or 2. Armor takes the whole hit and is clamped at 0, with nothing
				// carried over to health. Health drops only outside the tutorial.
				int dam = Random.Range(1, 3);
				if (Player.instance.Armor > 0)
				{
					Player.instance.Armor -= dam;
					if (Player.instance.Armor < 0)
					{
						Player.instance.Armor = 0;
					}
				}
				else if (MainManager.instance.Tutorial == false)
				{
					Player.instance.Health -= Mathf.RoundToInt(dam);
					MainManager.instance.UpdatePlayerInfo();
					if (Player.instance.Health <= 0)
					{
						Player.instance.Health = 0;
						MainManager.instance.SM.PlayDeath();
						MainManager.instance.ShowPlayerDiedPop();
						if (Analytics.gua != null)
						{
							Analytics.gua.sendEventHit("Events", "Player", "Died", 0);
						}
					}
				}
			}
			else
			{
				MainManager.instance.SpawnPooledImpactEffect(RayAim_hit.point, rayOrigin, 1);
			}
		}
	}
	
	private void Update ()
	{
		if (MainManager.instance.Paused == false)
		{		
			CheckRayTimer += Time.deltaTime;
			// If the ray hits nothing within 30 units, CanSeePlayer keeps its previous value.
			if (CheckRayTimer > 2f + RandomTimeCheck)
			{
				CheckRayTimer = 0f;
				
				Vector3 rayOrigin = transform.position;
				rayOrigin.y += 1.5f;
				Vector3 rayDirection = transform.TransformDirection(Vector3.forward) * 30f;
				
				RaycastHit hit;
				Ray gizmo = new Ray(rayOrigin, rayDirection);
				if (Physics.Raycast(gizmo, out hit, 30f))
				{
					if (hit.transform.tag == "Player")
					{
						CanSeePlayer = true;
					}
					else
					{
						CanSeePlayer = false;
					}
				}
			}
			
			Quaternion PlayerLookRotation = Quaternion.LookRotation(MainManager.instance.PlayerCharacterGameObject.transform.position - transform.position);
			// Zeroing x and z leaves a rotation about the vertical axis only, so the enemy turns
			// without tilting.
			PlayerLookRotation.z = 0f;
			PlayerLookRotation.x = 0f;
			transform.rotation = Quaternion.Slerp(transform.rotation, PlayerLookRotation, Time.deltaTime * 8f);
			
			if (CanSeePlayer == true)
			{
				ShootingTimer += Time.deltaTime;
				if (ShootingTimer > ShootingTimerDelay)
				{
					ShootingTimer = 0f;
					FireWeapon();	
				}
			}
			else
			{
				// Losing sight resets the timer, so a full delay passes before the next shot.
				ShootingTimer = 0f;
			}
		}
	}
	
	private IEnumerator FinishShootout ()
	{
		yield return new WaitForSeconds(5f);
		MainManager.instance.ShowShootoutFinishedPop();
	}
}
