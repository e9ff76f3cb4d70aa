/*
 * Cover zone trigger: while the player stands inside it and is not already in a cover animation,
 * it hands the player its Spline1 child path and spline mode, and optionally requests auto crouch.
 */
using UnityEngine;

public class ToCover : MonoBehaviour
{
    PlayerAtts plAtts;
    public bool autoCrouchIfUp;
    public SplineMode splineMode;
    Animator anim;
    readonly int _toCoverTag = Animator.StringToHash("ToCover");
    readonly int _coverWalkTag = Animator.StringToHash("CoverWalk");
    readonly int _coverIdleTag = Animator.StringToHash("CoverIdle");
    readonly int _lookRightTag = Animator.StringToHash("LookRight");
    readonly int _lookLeftTag = Animator.StringToHash("LookLeft");
    // Use this for initialization
    void Start()
    {
        // Expects a single object tagged Player with PlayerAtts and Animator components.
        plAtts = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerAtts>();
        anim = plAtts.GetComponent<Animator>();
    }

    void OnTriggerStay(Collider col)
    {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        // Checked against the state tags on layer 0 so an ongoing cover move is not retargeted.
        if (!col.CompareTag("Player") || info.tagHash == _toCoverTag || info.tagHash == _coverWalkTag || 
            info.tagHash == _coverIdleTag || info.tagHash == _lookRightTag || info.tagHash == _lookLeftTag)
            return;

        plAtts.spline1 = transform.FindChild("Spline1").GetComponent<BezierSpline>();
        plAtts.splineMode = splineMode;
        if (autoCrouchIfUp) plAtts.autoCrouch = true;
    }

    void OnTriggerExit(Collider col)
    {
        // Fires for any collider leaving, not only the player.
        plAtts.autoCrouch = false;
    }
}
