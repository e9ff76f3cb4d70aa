/*
 * Blends the left hand onto the current gun's left handle with IK. Each state update sets a target
 * weight: 0 while the state's tag or short name is Reload, and 1 otherwise.
 */
using UnityEngine;

public class WeaponLeftHandIKSMB : CustomSMB
{
	PlayerAtts plAtts;
	GunAtt gunAtt;
	readonly int _reloadState = Animator.StringToHash("Reload");
	float lHandTarget = 1;
	float lHandAim = 1;
	float lHandAimV;
			
	public override void Init(Animator anim)
	{
		plAtts = userInput.GetComponent<PlayerAtts>();
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		bool reload = stateInfo.shortNameHash == _reloadState; 

		if(stateInfo.tagHash == _reloadState || reload)
		{
			lHandTarget = 0;
		}
		else{
			lHandTarget = 1;
		}
	
	}
		
	
	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(plAtts.cGun != null)
		{
			gunAtt = plAtts.cGun.GetComponent<GunAtt>();

	        if (gunAtt.leftHandle != null)
	        {  
	        	// The weight starts at 1 and moves toward its target over about 0.7 s. It only
	        	// changes while a gun with a left handle exists, so a reload fades the hand off
	        	// the grip instead of snapping it.
	        	lHandAim = Mathf.SmoothDamp(lHandAim, lHandTarget, ref lHandAimV, 0.7f);
	            animator.SetIKPosition(AvatarIKGoal.LeftHand, gunAtt.leftHandle.transform.position);
	            animator.SetIKRotation(AvatarIKGoal.LeftHand, gunAtt.leftHandle.transform.rotation);
	            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, lHandAim);
	            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, lHandAim);
	        } 
		}
	}
}
