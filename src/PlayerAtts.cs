/*
 * Holds a character's weapon, ammo, aiming and cover state and supplies gun handling helpers.
 * Awake resolves the hand and arm transforms, and for non-AI characters the aim target. It also
 * finds the Decals, Hud and CrossHair objects by tag. Reloading moves rounds from the
 * per-bullet-style reserve in currentMagz into the current gun's clip. Cover triggers fill in the
 * spline and autoCrouch fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerAtts : MonoBehaviour
{

    public List<GameObject> Guns;
    public List<Transform> weaponHolders;
    /// <summary>
    /// Reserve rounds per bullet style, indexed by GunAtt.bulletStyle minus one, so bullet styles
    /// run from 1 to the array length.
    /// </summary>
    public int[] currentMagz = new int[] { 100, 100, 100 };
    public int[] maxMagz = new int[] { 100, 100, 100 };
    public float lookFixRight = 0;
    public float lookFixUp = 0;
    public Transform target;
    [HideInInspector] public Transform cGun, weaponToDraw;
    public Transform lastGun;
    public LayerMask holeAndFxLayerMask;
    public Decals decalsScript;
    public Hud hud;
    public Crosshair crosshair;
    [HideInInspector] public bool isAiming;
    /// <summary>
    /// Private copy of RightHandHold taken in Awake; the gun fix coroutine moves this one.
    /// </summary>
    Transform rightHandHold;
    public Transform RightHandHold;

    [HideInInspector] public Transform fireReference;
    public Transform arm, Arm;
    public Transform TargetSphere;
    [HideInInspector] public bool turningWithGun;
    [HideInInspector] public bool isHandOnGun;
    [HideInInspector] public bool isHandAwayFromGun;
    Vector3 StartLookingPos;
    public Vector3 curLookAt;

    public float idleJumpUpForce = 9;
    public float runJumpUpForce = 7;
    public float airControlX = 1;
    public float airControlZ = 0.5f;
    public float coverWalkSpeed = 1;
    public float coverWalkSpeedCrouch = 0.8f;

    [HideInInspector] public BezierSpline spline;
    [HideInInspector] public Vector3 climbPoint;
    /// <summary>
    /// Set by ToCover from its Spline1 child while the player stays in a cover trigger.
    /// </summary>
    [HideInInspector] public BezierSpline spline1;
    [HideInInspector] public bool autoCrouch;
    [HideInInspector] public float progress;
    [HideInInspector] public float splineSplit = 100;
    [HideInInspector] public float fixFromSpline1 = 0.1f;
    [HideInInspector] public SplineMode splineMode;

    void Awake()
    {
        rightHandHold = RightHandHold;
        arm = Arm;
        if (!GetComponent<SetupAndUserInput>().IsAI)
        {
            target = TargetSphere;
            fireReference = target.FindChild("FireReference");
        }

        // Hud must be found before the gun check below, which calls into it.
        decalsScript = GameObject.FindGameObjectWithTag("Decals").GetComponent<Decals>();
        hud = GameObject.FindGameObjectWithTag("Hud").GetComponent<Hud>();
        crosshair = GameObject.FindGameObjectWithTag("CrossHair").GetComponent<Crosshair>();

        ChooseAGunIfThereNoGunToDraw();
        Cursor.visible = false;
        StartLookingPos = transform.position;
        // One unit ahead along world z, not along the character's facing.
        StartLookingPos.z += 1;
    }


    void Update()
    {
        // Repeated each frame so that a gun added later to an empty list, for example by a pickup,
        // becomes lastGun.
        ChooseAGunIfThereNoGunToDraw();
    }

    void ChooseAGunIfThereNoGunToDraw()
    {
      if (Guns.Count > 0 && !lastGun)
      {
          lastGun = Guns[0].transform;
          hud.ChooseAWeaponSpriteOnStart();
      }
    }
    public IEnumerator fixPosGunCoroutine()
    {
        // Waits one frame before applying the grip offsets.
        yield return 0;
        rightHandHold.localPosition = cGun.GetComponent<GunAtt>().rightHandHoldPosFix;
        rightHandHold.localRotation = Quaternion.Euler(cGun.GetComponent<GunAtt>().rightHandHoldRotFix);
        cGun.localPosition = Vector3.zero;
        cGun.localRotation = Quaternion.identity;
        // AI characters override the gun's grip fix with one fixed hand pose.
        if (GetComponent<SetupAndUserInput>().IsAI)
        {
            rightHandHold.localPosition = new Vector3(-0.017f, -0.349f, -0.044f);
            rightHandHold.localEulerAngles = new Vector3(270, 90, 0);
        }
    }

    public IEnumerator InstantiateCoroutine(float waitForSecs, GameObject go, Vector3 pos)
    {
        yield return new WaitForSeconds(waitForSecs);
        Instantiate(go, pos, Quaternion.identity);
    }

    public void ReloadDone()
    {
        GunAtt gatt = cGun.GetComponent<GunAtt>();
        // Fills the clip from the reserve. For example, a clip at 10 of 30 needs 20: a reserve of
        // 15 gives a clip of 25 and a reserve of 0, and a reserve of 50 gives a clip of 30 and a
        // reserve of 30.
        if (currentMagz[gatt.bulletStyle - 1] < gatt.maxClipCapacity - gatt.currentClipCapacity)
        {
            gatt.currentClipCapacity += currentMagz[gatt.bulletStyle - 1];
            currentMagz[gatt.bulletStyle - 1] = 0;
        }
        else
        {
            currentMagz[gatt.bulletStyle - 1] -= gatt.maxClipCapacity - gatt.currentClipCapacity;
            gatt.currentClipCapacity = gatt.maxClipCapacity;
        }
        if (hud)
        {
            // Prints the clip count, then the reserve count, told apart by the flag.
            hud.PrintAmmoText(gatt.currentClipCapacity, true);
            hud.PrintAmmoText(currentMagz[gatt.bulletStyle - 1], false);
        }
    }

    /// <summary>
    /// Both hand flags are only ever set to true in this class.
    /// </summary>
    public void IsHandOnGun()
    {
        isHandOnGun = true;
    }
    public void IsHandAwayFromGun()
    {
        isHandAwayFromGun = true;
    }

}
