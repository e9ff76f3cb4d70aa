using UnityEngine;

/// <summary>
/// Draws, switches and reloads the character's gun from the input flags, and keeps the animator's
/// Aim in step with Fire2Press.
/// </summary>
public class WeaponDrawSMB : CustomSMB
{
	PlayerAtts plAtts;

	public override void Init(Animator anim)
	{
		plAtts = userInput.GetComponent<PlayerAtts>();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Item(i+1)Down picks Guns[i]. A slot with no gun only clears the flags.
		int item = System.Array.IndexOf(new bool[] { userInput.Item1Down, userInput.Item2Down, userInput.Item3Down,
			userInput.Item4Down, userInput.Item5Down, userInput.Item6Down, userInput.Item7Down, userInput.Item8Down,
			userInput.Item9Down, userInput.Item10Down }, true);
		if (item != -1)
		{
			userInput.SetItemsFalse();
			if (item < plAtts.Guns.Count)
				plAtts.weaponToDraw = plAtts.Guns[item].transform;
		}
		// Aiming with nothing drawn draws lastGun. This is how gangsters arm.
		else if (userInput.DrawDown && plAtts.cGun == null)
		{
			plAtts.weaponToDraw = plAtts.lastGun;
		}
		if (plAtts.weaponToDraw != null)
			Draw();

		// Aim needs a drawn gun. WeaponReadySMB clears isAiming when aiming ends.
		bool aim = userInput.Fire2Press && plAtts.cGun != null;
		animator.SetBool("Aim", aim);
		if (aim)
			plAtts.isAiming = true;

		// R, or a dry trigger pull in WeaponReadySMB, asks for the reload.
		if (userInput.ReloadDown && plAtts.cGun != null)
		{
			MainManager.instance.SM.PlayReloading();
			plAtts.ReloadDone();
		}
	}

	/// <summary>
	/// The gun put away is hidden. The new one becomes cGun and lastGun and goes into RightHandHold,
	/// where fixPosGunCoroutine snaps it to its grip a frame later.
	/// </summary>
	void Draw()
	{
		if (plAtts.cGun != null && plAtts.cGun != plAtts.weaponToDraw)
			plAtts.cGun.gameObject.SetActive(false);
		plAtts.cGun = plAtts.lastGun = plAtts.weaponToDraw;
		plAtts.weaponToDraw = null;
		plAtts.cGun.gameObject.SetActive(true);
		plAtts.cGun.SetParent(plAtts.RightHandHold);
		plAtts.StartCoroutine(plAtts.fixPosGunCoroutine());

		if (!userInput.IsAI)
		{
			GunAtt gunAtt = plAtts.cGun.GetComponent<GunAtt>();
			plAtts.hud.PrintAmmoText(gunAtt.currentClipCapacity, true);
			plAtts.hud.PrintAmmoText(plAtts.currentMagz[gunAtt.bulletStyle - 1], false);
			plAtts.hud.ChooseAWeaponSpriteOnStart();
		}
	}
}
