/*
 * A pooled ragdoll that is given a pose, flung by physics, then frozen and hidden. Start records
 * each limb's resting local position and makes every child Rigidbody kinematic. ActivateRagDoll
 * restores that rest pose, applies the given pose and material, and turns physics on with pushes
 * along the player's facing. Update then runs two 5-second phases: after the first, the bodies
 * turn kinematic again, and after the second the object deactivates itself.
 */
using UnityEngine;

public class PooledRagDoll : MonoBehaviour {
    public GameObject Body;
    public GameObject Hips;
    public GameObject Spine;
    public GameObject Head;
    public GameObject LeftLeg;
    public GameObject RightLeg;
    public GameObject LeftArm;
    public GameObject RightArm;

    Vector3 StartRotation;
    Vector3 HipStartPos;
    Vector3 SpineStartPos;
    Vector3 HeadStartPos;
    Vector3 LeftLegStartPos;
    Vector3 RightLegStartPos;
    Vector3 LeftArmStartPos;
    Vector3 RightArmStartPos;

    public float ActivatedTimer;
    public float DeactivateTimer;
    public bool Deactivated = false;
    void Start() {
        StartRotation = Hips.transform.eulerAngles;
        HipStartPos = Hips.transform.localPosition;
        SpineStartPos = Spine.transform.localPosition;
        HeadStartPos = Head.transform.localPosition;
        LeftLegStartPos = LeftLeg.transform.localPosition;
        RightLegStartPos = RightLeg.transform.localPosition;
        LeftArmStartPos = LeftArm.transform.localPosition;
        RightArmStartPos = RightArm.transform.localPosition;
        // This also sets Deactivated, so a ragdoll that is never used hides itself 5 seconds after
        // Start.
        DiactivateRagDoll();
    }

    /// <summary>
    /// BaseRotation is applied to Hips as a world rotation, and the limb vectors are applied as
    /// local positions. Passing the rest positions recorded in Start gives back the original pose.
    /// </summary>
    public void ActivateRagDoll(Vector3 BasePosition, Vector3 BaseRotation, Vector3 HipsPosition, Vector3 SpinePosition, Vector3 HeadPosition, Vector3 LeftLegPosition, Vector3 RightLegPosition, Vector3 LeftArmPosition, Vector3 RightArmPosition, Material SetMat) {
        gameObject.SetActive(true);
        Body.GetComponent<SkinnedMeshRenderer>().material = SetMat;
        transform.position = BasePosition;
        //Reset last position;
        Hips.transform.localPosition = HipStartPos;
        Spine.transform.localPosition = SpineStartPos;
        Head.transform.localPosition = HeadStartPos;
        LeftLeg.transform.localPosition = LeftLegStartPos;
        RightLeg.transform.localPosition = RightLegStartPos;
        LeftArm.transform.localPosition = LeftArmStartPos;
        RightArm.transform.localPosition = RightArmStartPos;
        //Setup new position;
        Hips.transform.eulerAngles = BaseRotation;
        Hips.transform.localPosition = HipsPosition;
        Spine.transform.localPosition = SpinePosition;
        Head.transform.localPosition = HeadPosition;
        LeftLeg.transform.localPosition = LeftLegPosition;
        RightLeg.transform.localPosition = RightLegPosition;
        LeftArm.transform.localPosition = LeftArmPosition;
        RightArm.transform.localPosition = RightArmPosition;

        // Makes every child body dynamic, including any that are not among the named limbs.
        Rigidbody[] Rigidbodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < Rigidbodies.Length; i++) {
            Rigidbodies[i].isKinematic = false;
        }
        // Spine and hips are pushed along CurrentPlayerGameObject's forward direction and the head
        // the opposite way; while the player is driving, that object is the car.
        Spine.GetComponent<Rigidbody>().AddForce(MainManager.instance.CurrentPlayerGameObject.transform.forward * 500);
        Hips.GetComponent<Rigidbody>().AddForce(MainManager.instance.CurrentPlayerGameObject.transform.forward * 500);
        Head.GetComponent<Rigidbody>().AddForce(MainManager.instance.CurrentPlayerGameObject.transform.forward * -500);
        //ReseatTimer;
        DeactivateTimer = 0;
        //StartActivatedTimer;
        ActivatedTimer = 0;
        // Clearing Deactivated and enabling the component restarts the 5-second physics phase in
        // Update.
        Deactivated = false;
        enabled = true;
    }

    /// <summary>
    /// Freezes every child Rigidbody but leaves the object visible; Update hides it once the second
    /// timer passes.
    /// </summary>
    public void DiactivateRagDoll() {
        Debug.Log("DiactivateRagDoll");

        Rigidbody[] Rigidbodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < Rigidbodies.Length; i++) {
            Rigidbodies[i].isKinematic = true;
        }
        Deactivated = true;
    }

    void Update() {
        if (!Deactivated) {
            ActivatedTimer += Time.deltaTime;
            // Counts past 5 seconds of frame time, which is about 300 frames at 60 fps.
            if (ActivatedTimer > 5) {
                ActivatedTimer = 0;
                DiactivateRagDoll();
            }
        } else {
            DeactivateTimer += Time.deltaTime;
            if (DeactivateTimer > 5) {
                DeactivateTimer = 0;
                // Also disables the component, so Update stays off until ActivateRagDoll sets
                // enabled again.
                gameObject.SetActive(false);
                enabled = false;
            }
        }
    }
}
