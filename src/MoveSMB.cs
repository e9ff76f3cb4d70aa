using UnityEngine;

/// <summary>
/// Walks the character from Horizontal and Vertical and sets the animator's Speed. The player
/// moves along the camera's moveReference, an AI along its own facing.
/// </summary>
public class MoveSMB : CustomSMB
{
	public float moveSpeed = 3;
	Transform moveReference;

	public override void Init(Animator anim)
	{
		if (userInput.IsAI)
			moveReference = userInput.transform;
		else
			moveReference = userInput.mainCamera.GetComponent<TPSCamera>().moveReference;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Only the reference's yaw counts, so looking up or down neither lifts nor slows the walk.
		Vector3 input = Vector3.ClampMagnitude(new Vector3(userInput.Horizontal, 0, userInput.Vertical), 1);
		animator.SetFloat("Speed", input.magnitude);
		userInput.transform.position += Quaternion.Euler(0, moveReference.eulerAngles.y, 0) * input * moveSpeed * Time.deltaTime;
	}
}
