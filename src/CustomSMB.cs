using UnityEngine;

/// <summary>
/// Base of the controller's animator behaviours. SetupAndUserInput hands each one its input
/// component in OnEnable, then calls Init.
/// </summary>
public class CustomSMB : StateMachineBehaviour
{
	[HideInInspector] public SetupAndUserInput userInput;

	public virtual void Init(Animator anim)
	{
	}
}
