/*
 * Runs aiming and firing while a weapon-ready animator state plays. On entry it detaches the gun
 * if Fire2 is held and restarts the head and right-hand IK fades from 0. Each update does one of
 * two things. It leaves aim, putting the gun back in the right hand, when aim input is gone or the
 * next or base-layer state forbids aiming. Otherwise it points a detached gun at the target and
 * handles a shot: a raycast from the muzzle applies damage by hit tag, then spread jitters the
 * target. The IK pass blends the head look-at and the right-hand grip toward the targets set by
 * the state callbacks.
 */
using UnityEngine;

public class WeaponReadySMB : CustomSMB
{
	PlayerAtts plAtts;
	GunAtt gunAtt;
    Transform rightHandHold, cGunT;
	/// <summary>
	/// Shot cooldown. Each shot or dry fire sets it to 1, and each update drains it by deltaTime
	/// times fireSpeed, so a fireSpeed of 10 allows about one shot per 0.1 s. The starting -1 lets
	/// the first shot fire at once.
	/// </summary>
	float nextFireTimer = -1;

	public bool debug;
	/// <summary>
	/// Recoil offset. Each shot sets it to bodyBobAmount, and OnStateIK smooths it back to 0. It
	/// pushes the look-at point along the camera-to-target direction.
	/// </summary>
	float _tempBodyBob, _tempBodyBobV;
	/// <summary>
	/// Seconds left to show the muzzle flash. It is set per shot and counted down each update, and
	/// the flash is hidden once it goes negative.
	/// </summary>
	float tempMuzzleEnTime;
	public LayerMask LockOnLayers;

	/// <summary>
	/// Current value, smoothing velocity and target for the head look-at weight and the right-hand
	/// IK weight, all smoothed in OnStateIK.
	/// </summary>
	float headAim, headAim_V, headAimTarget;
	float rHandAim, rHandAim_V, rHandAimTarget;
	
	/// <summary>
	/// Holster, Lower and Reload are compared with the next state's tag in OnStateUpdate. The other
	/// hashes are tested by CanAim against tags or short names.
	/// </summary>
	readonly int _climbTag = Animator.StringToHash("Climb");
	readonly int _holsterState = Animator.StringToHash("Holster");
	readonly int _lowerState = Animator.StringToHash("Lower");
	readonly int _toCoverTag = Animator.StringToHash("ToCover");
	readonly int _coverIdleTag = Animator.StringToHash("CoverIdle");
	readonly int _coverWalkTag = Animator.StringToHash("CoverWalk");
	readonly int _rollState = Animator.StringToHash("Roll");
	readonly int _footOnGroundState = Animator.StringToHash("FootOnGround");
	readonly int _handOnGroundState = Animator.StringToHash("HandOnGround");
	readonly int _OutToInUpRState = Animator.StringToHash("OutToInUpR");
	readonly int _OutToInCrouchRState = Animator.StringToHash("OutToInCrouchR");
	readonly int _OutToInUpCrouchRState = Animator.StringToHash("OutToInUpCrouchR");
	readonly int _OutToInUpLState = Animator.StringToHash("OutToInUpL");
	readonly int _OutToInCrouchLState = Animator.StringToHash("OutToInCrouchL");
	readonly int _OutToInUpCrouchLState = Animator.StringToHash("OutToInUpCrouchL");
	readonly int _pivotTag = Animator.StringToHash("Pivot");
	readonly int _reloadState = Animator.StringToHash("Reload");

	public override void Init(Animator anim)
    {
        plAtts = userInput.GetComponent<PlayerAtts>();
        rightHandHold = plAtts.RightHandHold;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	
       	// Holding Fire2 on entry unparents the gun so OnStateUpdate can place and aim it freely.
       	// Both IK fades then restart from 0 toward 1.
       	if (userInput.Fire2Press)
       	{
            plAtts.cGun.SetParent(null);
        }
        headAimTarget = 1;
        headAim = 0;

        rHandAimTarget = 1;
        rHandAim = 0;

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// The head look-at fades out as soon as the layer starts moving to a lower, reload or
		// holster state.
		bool next_holster = animator.GetNextAnimatorStateInfo(layerIndex).tagHash == _holsterState;
		bool next_lower = animator.GetNextAnimatorStateInfo(layerIndex).tagHash == _lowerState;
		bool next_reload = animator.GetNextAnimatorStateInfo(layerIndex).tagHash == _reloadState;

		if(next_lower || next_reload || next_holster)
		{
	        headAimTarget = 0;
		}

		// Because && binds tighter than ||, aim ends in three cases: Fire2 is released with debug
		// off; the layer is heading to holster or reload, whatever the input; or base layer 0 is
		// in a state CanAim rejects. Ending aim also hides the flash and skips all firing this
		// frame.
		if(!userInput.Fire2Press && !debug || (next_holster || !CanAim(animator.GetCurrentAnimatorStateInfo(0)) || next_reload))
		{
			animator.SetBool("Aim", false);
            plAtts.cGun.SetParent(rightHandHold);
            plAtts.cGun.GetComponent<GunAtt>().muzzleFlash.SetActive(false);
            plAtts.isAiming = false;
            plAtts.StartCoroutine(plAtts.fixPosGunCoroutine());
	        rHandAimTarget = 0;
			
			return;

		}


		gunAtt = plAtts.cGun.GetComponent<GunAtt>();

		cGunT = plAtts.cGun.transform;
        // Only a gun with no parent is moved. Its localPosition then equals its world position and
        // is set to the arm. It is turned toward the target, or one unit above it for AI.
        if (cGunT.parent == null)
        {
			cGunT.localPosition = plAtts.arm.position;
	        if(!userInput.IsAI)
	        {
	 			cGunT.LookAt(plAtts.target.position);
	        }
	        else
	        {
	        	cGunT.LookAt(new Vector3(plAtts.target.position.x, plAtts.target.position.y+1, plAtts.target.position.z));
	        }
	    }


		//Firing Code
        GameObject instShell = null;

        //Firing
		if(userInput.FirePress && nextFireTimer < 0 && gunAtt.currentClipCapacity > 0 && !animator.IsInTransition(1))
		{
			// A shot needs fire input, an expired cooldown, at least one round in the clip and no
			// transition on layer 1.
			animator.SetTrigger("Fire");
			
			nextFireTimer = 1;

			gunAtt.currentClipCapacity --;

			if(gunAtt.sounds.fireSounds.Count > 0)
			{
				// Spawns a random fire-sound prefab at the muzzle. The instance is kept in
				// instShell and parented to the gun at the end of the update.
				int _rand = UnityEngine.Random.Range(0, gunAtt.sounds.fireSounds.Count);
				instShell = Instantiate(gunAtt.sounds.fireSounds[_rand] as GameObject, gunAtt.spawn.position, gunAtt.spawn.rotation) as GameObject;
			}

			if(gunAtt.muzzleFlash)			
			{
				gunAtt.muzzleFlash.SetActive(true);
				tempMuzzleEnTime = gunAtt.muzzleFlashTimePerBullet;
			}

			if(plAtts.crosshair && !userInput.IsAI)
			{
				// Crosshair spread grows with each shot, for the human player only.
				plAtts.crosshair.currentSpace += gunAtt.crosshairCenterIncreaseOnFire;			
			}

			if(plAtts.hud && !userInput.IsAI)
			{
				plAtts.hud.PrintAmmoText(gunAtt.currentClipCapacity, true);
			}

			Transform _spawn = gunAtt.spawn;
            Vector3 referancePos;
            if(!userInput.IsAI)
            {
                referancePos = plAtts.fireReference.position;
            }
            else
            {
                referancePos = new Vector3(plAtts.target.position.x, plAtts.target.position.y + 1, plAtts.target.position.z);
            }
			
			
			// The ray runs from the muzzle toward the fire reference (player) or one unit above
			// the target (AI), up to maxBulletDistance. Only the first hit is used.
			Ray ray = new Ray(new Vector3(_spawn.position.x, _spawn.position.y, _spawn.position.z), referancePos - _spawn.position);
	       	RaycastHit hit;
	       	if(Physics.Raycast(ray, out hit, gunAtt.maxBulletDistance))
	       	{
				// The hit's tag selects the sound, the effect number passed to
				// SpawnPooledImpactEffect, and which component receives gunAtt.Damage. Unmatched
				// tags only spawn effect 1.
				if(hit.transform.tag == "AiPedestrian")
				{
					MainManager.instance.SM.PlayBodyHit();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 4);
					AiManager aim = hit.transform.GetComponent<AiManager>();
					aim.Damage(gunAtt.Damage);
				}
				else if(hit.transform.tag == "AiEnemy")
				{
					MainManager.instance.SM.PlayBodyHit();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 4);
					AiCombat aim = hit.transform.gameObject.GetComponent<AiCombat>();
					aim.Damage(gunAtt.Damage,MainManager.instance.CurrentPlayerGameObject.transform);
				}
				else if(hit.transform.tag == "EnemyRagdoll")
				{
					
					MainManager.instance.SM.PlayBodyHit();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 4);
					hit.transform.GetComponentInParent<EnemyGangster>().Damage(gunAtt.Damage);
				}
				else if(hit.transform.tag == "Player" && userInput.IsAI)
				{
					// This branch is reached only when an AI fires. Outside the tutorial each hit
					// costs exactly 1 health, because integer Random.Range excludes its upper
					// bound 2.
					MainManager.instance.SM.PlayBodyHit();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 4);

					if(!MainManager.instance.Tutorial)
					{
						Player.instance.Health -= UnityEngine.Random.Range(1, 2);
						
						MainManager.instance.UpdatePlayerInfo();
						
						if(Player.instance.Health <= 0)
						{
							// Health is clamped to 0. This AI's target is reset to its own
							// transform and its aiming is disabled, then the death sound and popup
							// follow.
							Player.instance.Health = 0;
							userInput.GetComponent<PlayerAtts>().target = userInput.transform;
							userInput.DisableAiAim();
							MainManager.instance.SM.PlayDeath();
							
							MainManager.instance.ShowPlayerDiedPop();
							
							//GA event
							if(Analytics.gua != null)
							{
								Analytics.gua.sendEventHit("Events", "Player", "Died",0);
							}
						}
					}
				}
				else if(hit.transform.tag == "AiCar")
				{
					MainManager.instance.SM.PlayBulletImpactMetal();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 6);
					AiManager aim = hit.transform.GetComponent<AiManager>();
					aim.Damage(gunAtt.Damage);
				}
				else if(hit.transform.tag == "PlayerCar")
				{
					MainManager.instance.SM.PlayBulletImpactMetal();
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 6);
				}
				else
				{
					MainManager.instance.SpawnPooledImpactEffect(hit.point, _spawn.position, 1);
				}
			}

			_tempBodyBob = gunAtt.bodyBobAmount;
			// Spread grows with Speed clamped to 0..1. With spreadAmount 0.2, speedSpreadAmount
			// 0.3 and Speed 1 the factor is 0.5, so x shifts by -0.25..0.25 and y by -0.075..0.25.
			// The y shift leans upward because its draw starts at 0.35.
			float rand5030_x = ((Random.value - .5f) * (gunAtt.spreadAmount + gunAtt.speedSpreadAmount * Mathf.Clamp01(animator.GetFloat("Speed"))));
			float rand5030_y = ((Random.Range(.35f, 1) - .5f) * (gunAtt.spreadAmount + gunAtt.speedSpreadAmount * Mathf.Clamp01(animator.GetFloat("Speed"))));

			if(!userInput.IsAI)
			{
				// Only the player's target is moved. The offset is added to its current local
				// position.
				plAtts.target.localPosition = new Vector3(rand5030_x, rand5030_y , 0) + plAtts.target.localPosition;
			}
		}

	
        //Not Firing
		if(userInput.FirePress && nextFireTimer < 0 && gunAtt.currentClipCapacity <= 0)
		{
			// Firing on an empty clip costs the same cooldown, plays the dry sound if one is set,
			// and requests a reload through m_ReloadDown.
			nextFireTimer = 1;

			if(gunAtt.sounds.dry)	
			{
				instShell = Instantiate(gunAtt.sounds.dry as GameObject, gunAtt.spawn.position, gunAtt.spawn.rotation) as GameObject;
			}
            userInput.m_ReloadDown = true;
		}

		// This check runs before the countdown, so a flash lit this frame stays on for at least
		// one more update.
		if(gunAtt.muzzleFlash && tempMuzzleEnTime < 0)
		{
			gunAtt.muzzleFlash.SetActive(false);
		}

		tempMuzzleEnTime -= Time.deltaTime;
		// The cooldown drains fireSpeed times faster than real time.
		nextFireTimer -= Time.deltaTime * gunAtt.fireSpeed;
		
		if(instShell)
		{
			instShell.transform.parent = cGunT;
		}
        
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Exiting sets both IK targets to 0, so OnStateIK's smoothing fades them out.
        headAimTarget = 0;
        rHandAimTarget = 0;
   }

    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		gunAtt = plAtts.cGun.GetComponent<GunAtt>();
		
        // The head weight settles over about 0.7 s. Recoil decays with a smooth time of
        // bodyBobRecoverSpeed times deltaTime, so its decay rate depends on frame time.
        headAim = Mathf.SmoothDamp(headAim, headAimTarget, ref headAim_V, 0.7f);
		
		_tempBodyBob = Mathf.SmoothDamp(_tempBodyBob, 0, ref _tempBodyBobV, gunAtt.bodyBobRecoverSpeed * Time.deltaTime);

		// _com is the point straight ahead of the camera at the target's local depth. The look-at
		// point starts there, is pushed toward the target by the recoil, and is shifted by
		// lookFixRight and lookFixUp along the target's axes.
		Vector3 _com = userInput.mainCamera.TransformPoint(0,0, plAtts.target.localPosition.z);
		Vector3 _comDirNorm = (-_com + plAtts.target.position).normalized;

        Vector3 _targetLookAtPos1 = _com + _comDirNorm * _tempBodyBob +  plAtts.target.right * plAtts.lookFixRight + plAtts.target.up * plAtts.lookFixUp;

		if(!userInput.IsAI)
		{
			animator.SetLookAtPosition(_targetLookAtPos1);
		}
		else
		{
			// The AI looks one unit above its target and ignores recoil and look offsets.
			animator.SetLookAtPosition(new Vector3(plAtts.target.position.x, plAtts.target.position.y+1, plAtts.target.position.z));
		}

		// headAim scales a body weight of 1, a head and eye weight of 0, and a clamp of 0.5.
		animator.SetLookAtWeight(headAim, 1, 0, 0, 0.5f);
	

        if (gunAtt.rightHandle != null)
        {  
			// The right hand blends onto the gun's right handle over about 1 s, and only when the
			// gun has one.
			rHandAim = Mathf.SmoothDamp(rHandAim, rHandAimTarget, ref rHandAim_V, 1);
			animator.SetIKPosition(AvatarIKGoal.RightHand, gunAtt.rightHandle.transform.position);
            animator.SetIKRotation(AvatarIKGoal.RightHand, gunAtt.rightHandle.transform.rotation);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rHandAim);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rHandAim);
        } 
	   
   }

		
	/// <summary>
	/// Bubble-sorts the hits in place by ascending distance, making a full pass per element. Arrays
	/// of 0 or 1 elements are left unchanged.
	/// </summary>
	void SortList(ref RaycastHit[] hits)
	{
		RaycastHit _tempHit;
		for(int k = 0; k <= hits.Length-1; k ++)
		{
			for(int i = 1; i <= hits.Length-1; i ++)
			{
				if(hits[i-1].distance > hits[i].distance)
				{
					_tempHit = hits[i-1];
					hits[i-1] = hits[i];
					hits[i] = _tempHit;
				}
			}
		}
	}

    /// <summary>
    /// Returns false when the base layer's state has a cover, climb or pivot tag, or is a roll,
    /// foot- or hand-on-ground, or one of the six OutToIn states. Any other state allows aiming.
    /// </summary>
    bool CanAim(AnimatorStateInfo baseStateInfo)
    {
		bool canAim;
		
		canAim = !(baseStateInfo.tagHash == _toCoverTag || baseStateInfo.tagHash == _coverIdleTag 
		    || baseStateInfo.tagHash == _coverWalkTag || baseStateInfo.tagHash == _climbTag
		    || baseStateInfo.shortNameHash == _rollState || baseStateInfo.shortNameHash == _footOnGroundState 
		    || baseStateInfo.shortNameHash == _handOnGroundState ||
		    baseStateInfo.shortNameHash == _OutToInUpRState 
		    || baseStateInfo.shortNameHash == _OutToInCrouchRState 
		    || baseStateInfo.shortNameHash == _OutToInUpCrouchRState 
		    || baseStateInfo.shortNameHash == _OutToInUpLState ||
		    baseStateInfo.shortNameHash == _OutToInCrouchLState 
		    || baseStateInfo.shortNameHash == _OutToInUpCrouchLState 
		    || baseStateInfo.tagHash == _pivotTag);
		
		return canAim;
    }
	

}
