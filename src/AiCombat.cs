using UnityEngine;
using System.Collections;

public class AiCombat : MonoBehaviour {
	
	// This script controls AI character combat related actions
	// some of the knobs below can be tweaked to personal needs
	SetupAndUserInput SUI;
	
	// the AI skin, shown to the player when in distance
	public GameObject AIbody;		
	// the arrow that points down showing on top of a target AI
	public GameObject ArrowTarget; 
	
	// The theme coloring for the UI, friendly (purple) is for AI that are of the player hood
	public Sprite FriendlyUI;		
	// enemy (red) is for AI of same type, but enemy hood (area)
	public Sprite EnemyUI;			
	public Sprite TargetUI;			
	
	public int HoodArea=1;			// in which area this AI belongs to
	public int HoodTeam=1;			// is it Gangster team=2 or Police team=1
	
	public int Health=5;			// health value for the AI
	
	// gun representations that the AI shows depending on which weapon is equiped to it, activated randomly
	public GameObject Weapon_1, Weapon_2, Weapon_3;
	
	float FrameTimer=0; 			// AI is being AI'ed on x30 seconds
	float FrameSkip=0; 				// AI isnt showing up constantly on the same time with each other to preserve performance
	public bool ShootBurst=true;	// should AI fire full burst or a semi burst (wont work with machine guns)
	float DeathTimer=0; 			// after x10 seconds of death, the AI is revived if player has moved away from it
	int FrameSkipper=0; 			// another AI optimirazation, some AIs are prenny to change the frameskip values above, so we add this
	int RandomSkipper=0; 			// ^
	float BurstTimer=0; 			// between shots delay
	public float BurstDelay=0.75f; 	//^
	public float BurstTime=0.2f; 	// how long should a shot last (actually this is how long does the Fire() cmd last, after which SUI handles the shot)
	bool ShootingBurst; 			// curently shooting? we need a timer for that as well
	float ShootingBurstTimer=0; 	// another timer for shooting burst
	public bool Dead=false; 		// Dtrait says "This AI character is a gonner"
	public bool Alarmed=false; 		// is this AI not originaly in combat mode, but has been alarmed to combat mode?
	public bool IsTarget=false; 	// is this AI a player set target, by hitting him is when the players objectives are checked ("If target death->win mission")
	bool FirstDamage=false; 		// always the first damage to be taken gets an AI response to it ("Ouch i've been hit!"...)
	public GameObject AmmoDrop; 	// if AI has a gun and dies, he will throw out some ammo off a randomly chosen magazine
	public GameObject MoneyStack; 	// all kills in the city grant the player a base amount of money, this represents that sum
	// the following are body part representations that are activated and then turned into ragdolls once the AI is killed
	public GameObject Hips, Spine, Head, LeftLeg, RightLeg, LeftArm, RightArm;
	bool AI_Activated=false; 		// has this AI been set ON for AI-code execution, used in menagement of all AIs
	Transform CurrentTarget; 		// once alarmed, the AI will start looking for a certain playable character that has attacked it
	int Originalhealth=0; 			// Used to recover the original AI health, after a regenaration on this character
	public Vector3 OriginalPosition; // Default spawn location, used for AI revive
	
	int ranwep=0;					// ranonly generated value of wich weapon to enable on this AI (so different AIs have different weapons)
	
	float WalkTimer=0; 				// how long the AI has been walking 
	
	// Use this for initialization
	void Awake () {
		// Save the original position and health on the start
		Originalhealth=Health;
		// This is stored in Awake, before Start rotates the AI, so ReviveAI can restore the spawn
		// state.
		OriginalPosition=transform.position;
	}

	void Start () {
		// The int overload excludes the upper bound, so this is 0 or 1: the AI logic runs every
		// frame or every second frame.
		RandomSkipper=Random.Range(0,2);
		// at the start rotate this AI in random direction
		transform.Rotate(0,Random.Range(0,360),0);	
		// randomly weapon
		ranwep=Random.Range(0,4);		
		// Get the AI components at start
		SUI=GetComponent<SetupAndUserInput>();  					
		
		// Set up some of the random knobs
		FrameSkip=Random.Range(1,3);									
		// Widens the delay by a third either way at random, so 0.75 becomes anything from 0.5 to
		// 1.0 and nearby AIs fall out of sync.
		BurstDelay=Random.Range(BurstDelay-BurstDelay/3,BurstDelay+BurstDelay/3);
		
		// Deactivate this AI when this level is loaded (the game manager handles which AIs to activate first)
		DeactivateAI();
	}
	
	public void SetGangster()
	{
		// Sets a random skin material for the team on the AI character
		int matnum=Random.Range(1,3);
		((SkinnedMeshRenderer)AIbody.GetComponent<SkinnedMeshRenderer>()).material=(Material)Instantiate(Resources.Load("Gangsters/Char_Gangsta_"+HoodTeam+"_"+matnum,typeof(Material)));

	}
	
	public void ActivateAI()
	{
		// AI off->on transit
		AI_Activated=true;
		// activate required components
		GetComponent<Animator>().enabled=true;
		GetComponent<SetupAndUserInput>().enabled=true;
		GetComponent<PlayerAtts>().enabled=true;
		// activate the character shell skin
		AIbody.GetComponent<SkinnedMeshRenderer>().enabled=true;
		// activate the gun that the player character is holding
		if(GetComponent<PlayerAtts>().lastGun!= null)
			GetComponent<PlayerAtts>().lastGun.gameObject.SetActive(true);
		// activate the character collision box
		GetComponent<CapsuleCollider>().enabled=true;
		// turn off kinematic on the character rigid body, allows movement
		GetComponent<Rigidbody>().isKinematic=false;
		
		switch(ranwep)
		{
			case 0: Weapon_1.SetActive(true);break;
			case 1: Weapon_2.SetActive(true);break;
			case 2: Weapon_3.SetActive(true);break;
			default: Weapon_1.SetActive(true);break;
		}
	}
	
	public void DeactivateAI()
	{
		// AI on->off transit
		AI_Activated=false;
		// deactivate components that are not needed for an inactive AI
		GetComponent<Animator>().enabled=false;
		GetComponent<SetupAndUserInput>().enabled=false;
		GetComponent<PlayerAtts>().enabled=false;
		// deactivate the AI skin
		AIbody.GetComponent<SkinnedMeshRenderer>().enabled=false;
		// deactivate the collision box
		GetComponent<CapsuleCollider>().enabled=false;
		// activate kinematic, deactivates movement
		GetComponent<Rigidbody>().isKinematic=true;
		// Disable player weapon
		if(GetComponent<PlayerAtts>().lastGun!= null)
			GetComponent<PlayerAtts>().lastGun.gameObject.SetActive(false);
		
		// deactivate this AIs map marking (optimization)
		if(GetComponent<bl_MiniMapItem>().Graphic!= null && !IsTarget)
			GetComponent<bl_MiniMapItem>().Graphic.enabled=false;
	}
	
	// Update is called once per frame
	void Update () 
	{				

		FrameSkipper++;
		// FrameTimer and DeathTimer only add deltaTime on frames that pass here, so with
		// RandomSkipper 1 they gather about half the real elapsed time.
		if(FrameSkipper>RandomSkipper)
		{
			FrameSkipper=0;
		// check if game is paused, if is -> do not update any AIs
			if(!MainManager.instance.Paused)
			{
			// if this AI is not dead, continue...
				if(!Dead)
				{
					// check this AI distance against the player on a random time (x30 seconds in optimized game)
					FrameTimer+=Time.deltaTime;
					if(FrameTimer>FrameSkip)
					{	
						FrameTimer=0;
						// if player is further from this AI -> deactivate AI code
						if(Vector3.Distance(transform.position, MainManager.instance.CurrentPlayerGameObject.transform.position)>35) 
						{
							if(AI_Activated)
								DeactivateAI();
						} else { 
						// if player is clser from this AI -> activate AI code / check if this AI is alarmed
							if(!AI_Activated)
								ActivateAI();
							if(Alarmed)
							{
								// The target is set again on every check, because Die points it
								// back at this AI itself.
								GetComponent<PlayerAtts>().target=CurrentTarget;
								GetComponent<SetupAndUserInput>().AI_SetAiming=true;
							}
						}
					}
					
					// if this AI is currently in combat mode, set AI firing on burst using these timers
					if(SUI.Aiming && !SUI.FirePress) 
					{						
						BurstTimer+=Time.deltaTime;
						if(BurstTimer>BurstDelay)
						{
							BurstTimer=0;
							FireWeapon();
							ShootingBurst=true;
						}
					}
					
					// ShootingBurst us for checkin if the SUI was fired on this AI individually
					if(ShootingBurst)
					{
						ShootingBurstTimer+=Time.deltaTime;
						// The burst lasts BurstTime, or is cut to 0.1 seconds when ShootBurst is
						// off.
						if( ShootingBurstTimer>BurstTime||(!ShootBurst&&ShootingBurstTimer>0.1f ))
						{
							ShootingBurstTimer=0;
							ShootingBurst=false;
							SUI.AI_StopBurst();
						}
					}
						
				} else { 
				// if this AI is dead, that means..."PARTY!"
					if(!Player.instance.IsInShootout)
					{
						DeathTimer+=Time.deltaTime;
						// check this AI distance against the player on a random time (x30 seconds in optimized game)
						if(DeathTimer>10+FrameSkip)
						{
							DeathTimer=0;
							// if player is further from the AI, REVIVE HIM!!!
							if(Vector3.Distance(transform.position, MainManager.instance.CurrentPlayerGameObject.transform.position)>70) 
								ReviveAI();
						}
					}
				}
			}
		}
		
		
		// This runs every frame, outside the frame skipper. An alarmed AI walks for 5 seconds of
		// every 15 and stands still for the other 10.
		if(Alarmed && AI_Activated == true)
		{
			WalkTimer+=Time.deltaTime;
			// used just for dead mans patrol feature :)
			if(WalkTimer<5) 	
				SUI.VerticalMovement=0.6f;
			else
				SUI.VerticalMovement=0;
			
			// set free from the dead man (in game this doesnt execute that often for performance reasons)
			if(WalkTimer>15)
				WalkTimer=0;
		}
	}
	
	
	public void ReviveAI()
	{
		// revive the dead AI at the original spawn position
		Debug.Log("Revive AI");
		
		Dead=false;
		FirstDamage=false;
		Alarmed=false;
		Health=Originalhealth;
		transform.position=OriginalPosition;
		transform.eulerAngles=new Vector3(0,Random.Range(0,360),0);
		SUI.VerticalMovement=0;
		ActivateAI();
	}
	
	void FireWeapon()
	{
		// start firing implementation with SUI
		SUI.AI_FireBurst();
	}
	
	public void Damage(int Dam, Transform DamageFrom=null)
	{
		Health-=Dam;
		// if health dips lower than one, and Dead trait from AI doesnt exist -> kill the AI!
		if(Health<=0 && Dead!=true)
		{
			Health=0;
			Die();
		} else if(DamageFrom!= null) // otherwise turn on the attacker
			CombatMode(DamageFrom);
			
		// apply a first damage response line
		if(FirstDamage!=true)
		{
			FirstDamage=true;
			int ran=Random.Range(0,3);
			switch(ran)
			{
				case 0: MainManager.instance.SM.PlayerGangster_1();break;
				case 1: MainManager.instance.SM.PlayerGangster_2();break;
				default: break;
			}
		}
	}
	
	public void CombatMode(Transform Target)
	{
		// Use this to transform a regular AI to combat mode, also used for target transfer
		if(Alarmed!=true)
			if(HoodTeam==2)// when the first AI comes into combat mode, alarm the whole district
				MainManager.instance.HoodAreas[HoodArea-1].GetComponent<HoodControl>().SetHoodAlarmed();
			
		Alarmed=true;
		CurrentTarget=Target;
	}
	
	public void Die()
	{
		// when the AI dies, set it as dead
		Dead=true;
		Alarmed=false;
		// reset its target to default (when player dies, all AIs are set to dead so they dont come after him on next spawn possibly attacking him)
		GetComponent<PlayerAtts>().target=transform;
		GetComponent<SetupAndUserInput>().DisableAiAim();
		
		// kill the marker
		GetComponent<bl_MiniMapItem>().DestroyItem(true);
		
		// deactivate the AI (the other components needed for RD is not deactivated)
		DeactivateAI();
		// spawn a pooled RD
		MainManager.instance.SpawnPooledRagDoll().GetComponent<PooledRagDoll>().ActivateRagDoll(transform.position,Hips.transform.eulerAngles,Hips.transform.localPosition, Spine.transform.localPosition, Head.transform.localPosition, LeftLeg.transform.localPosition, RightLeg.transform.localPosition, LeftArm.transform.localPosition, RightArm.transform.localPosition,((SkinnedMeshRenderer)AIbody.GetComponent<SkinnedMeshRenderer>()).material);
		
		// Throw out some cash on death and a X amount of ammo depending on what magazine type did the AI have equipped on death
		GameObject Stack =Instantiate(MoneyStack) as GameObject;
		// Cash lands 1 unit behind at a fixed height and ammo 1 unit ahead, so the two pickups do
		// not overlap.
		Stack.transform.position=new Vector3(transform.position.x, 0.5f, transform.position.z-1);
		
		if(GetComponent<PlayerAtts>().lastGun!= null)
		{
			GameObject Box =Instantiate(AmmoDrop) as GameObject;
			Box.transform.position=new Vector3(transform.position.x, 0.5f, transform.position.z+1);
			
			// Ammo Pick-up of AI
			// Get Mag
			if(GetComponent<PlayerAtts>().lastGun.GetComponent<GunAtt>().gunStyle==1)
			{
				Box.GetComponent<AmmoBox>().magzInBox[0]=10;
				Box.GetComponent<AmmoBox>().magzInBox[1]=0;
				Box.GetComponent<AmmoBox>().magzInBox[2]=0;
			}
			if(GetComponent<PlayerAtts>().lastGun.GetComponent<GunAtt>().gunStyle==2)
			{
				Box.GetComponent<AmmoBox>().magzInBox[0]=0;
				Box.GetComponent<AmmoBox>().magzInBox[1]=20;
				Box.GetComponent<AmmoBox>().magzInBox[2]=0;
			}
			if(GetComponent<PlayerAtts>().lastGun.GetComponent<GunAtt>().gunStyle==3)
			{
				Box.GetComponent<AmmoBox>().magzInBox[0]=0;
				Box.GetComponent<AmmoBox>().magzInBox[1]=0;
				Box.GetComponent<AmmoBox>().magzInBox[2]=10;
			}
		}
		
		// Releases the player's lock so the player does not stay locked onto a corpse.
		if(MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>().Locking==transform)
			MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>().Locking=null;	
		
		if(Player.instance.IsInShootout&&IsTarget)
		{

			RemoveTarget();
			// The mission ends when the count reaches 0 or below.
			Player.instance.AiToKill--;
			MainManager.instance.GangstersLeftText.text="Gangsters left: " +Player.instance.AiToKill;
			if(Player.instance.AiToKill<=0)
			{
				Player.instance.FinishMission_Shootout();
			}

		}
		
		
		if(HoodTeam==2 )
		{
			if(!Player.instance.IsDriving)
			{
				// Check kills in same hood, no DM aiming
				if(HoodArea==Player.instance.AiKilledInSameHoodDistrict && !Player.instance.IsInShootout)
				{
					Player.instance.AiKilledInSameHoodAmount++;
						
					if(Player.instance.AiKilledInSameHoodAmount>=2)
					{
						Player.instance.AiKilledInSameHoodAmount=0;
						Player.instance.StartMission_Shootout();

					}
				} else if(HoodArea!=Player.instance.AiKilledInSameHoodDistrict && !Player.instance.IsInShootout){
					// Reset kill amounts in if diffaria killing
					Player.instance.AiKilledInSameHoodDistrict=HoodArea;
					Player.instance.AiKilledInSameHoodAmount=1;
				}
			}
		}
	}
	
	public void SetTarget()
	{
		// Set this AI as a mission target
		IsTarget=true;
		ArrowTarget.SetActive(true);
	}
		
	public void RemoveTarget()
	{
		// Remove this AI as a mission target
		IsTarget=false;
		ArrowTarget.SetActive(false);
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag=="PlayerCar"&&Dead!=true)
		{
            // 1000 damage kills any AI whose health is 1000 or less in a single hit.
            Damage(1000,null);
		}
	}
}
