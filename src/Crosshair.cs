using UnityEngine;

/// <summary>
/// The player's crosshair spread. Each shot widens currentSpace; it eases back to the drawn gun's
/// crosshairCenterMinSpace and stays under its crosshairCenterMaxSpace.
/// </summary>
public class Crosshair : MonoBehaviour
{
	public float currentSpace;
	PlayerAtts plAtts;

	void Start()
	{
		plAtts = MainManager.instance.PlayerCharacterGameObject.GetComponent<PlayerAtts>();
	}

	void Update()
	{
		if (plAtts.cGun != null)
		{
			GunAtt gunAtt = plAtts.cGun.GetComponent<GunAtt>();
			currentSpace = Mathf.Lerp(currentSpace, gunAtt.crosshairCenterMinSpace, Time.deltaTime * gunAtt.crosshairBackSpeed);
			currentSpace = Mathf.Min(currentSpace, gunAtt.crosshairCenterMaxSpace);
		}
	}
}
