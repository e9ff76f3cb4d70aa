/*
 * Holds one weapon's Inspector-set data: firing and spread stats, crosshair spacing, muzzle flash
 * timing, hand and spawn transforms, sound prefabs and a HUD sprite. The only logic is in Awake,
 * which gives each instance a number from a counter shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Sounds
{
	public List<GameObject> fireSounds;
	public GameObject dry;
	public GameObject reload;
}

public class GunAtt : MonoBehaviour
{
	//................Gun Stats
	public string weaponName = string.Empty;
	public int currentClipCapacity;
	public int maxClipCapacity;
	public float fireSpeed = 10;
	public float spreadAmount = 4;
	public float speedSpreadAmount = .5f;
	public float spreadRecoverSpeed = .08f;
	public float bodyBobAmount = 1;
	public float bodyBobRecoverSpeed = 5;
	public float clampMovementIdle = .9f;
	public float clampMovementReady = .7f;
	public float maxBulletDistance = 200;
	public float bulletPower = .1f;
	public int Damage = 1;
	public int gunStyle;
	public int bulletStyle;
	//................Crosshair Stuff
	public Sprite crosshairSprite;
	public float crosshairCenterMinSpace = 5;
	public float crosshairCenterMaxSpace = 26;
	public float crosshairCenterIncreaseOnFire = 8;
	public float crosshairBackSpeed = 7;
	public float crosshairMoveEffector = 15;

	//................Muzzle Flash
	public GameObject muzzleFlash;
	public float muzzleFlashTimePerBullet = .16f;

	//................Gun Alignment Stuff
	public Transform leftHandle;
	public Transform rightHandle;
	public Transform spawn;
	public Vector3 rightHandHoldPosFix = new Vector3(.17f, .02f, .04f);
	public Vector3 rightHandHoldRotFix = new Vector3(3.25f, -85.65f, -87.34f);

	//................Sounds
	public Sounds sounds;

	//................HUD
	public Sprite hudImage;

	//................Used for Code Generation
	[HideInInspector]
	public int codeNumber;
	[HideInInspector]
	static int codeNumberStart = 100;

	void Awake()
	{
		codeNumber++;
		// The static counter advances and the instance takes its new value, so the first Awake
		// yields 101 and the next 102.
		codeNumber = codeNumberStart = codeNumberStart + 1;
	}

}
