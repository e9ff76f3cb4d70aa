using UnityEngine;

/// <summary>
/// Walks the character from Horizontal and Vertical and sets the animator's Speed. The player
/// moves along the camera's moveReference, an AI along its own facing. While the player aims it
/// faces the view's yaw, so the gun sits on the camera's side; an AI turns itself (AiCombat).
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
		Quaternion yaw = Quaternion.Euler(0, moveReference.eulerAngles.y, 0);
		if (!userInput.IsAI && animator.GetBool("Aim"))
			userInput.transform.rotation = yaw;
		userInput.transform.position += yaw * input * moveSpeed * Time.deltaTime;
	}
}
