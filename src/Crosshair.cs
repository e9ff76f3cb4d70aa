using UnityEngine;

/// <summary>
/// The player's crosshair spread. Each shot widens currentSpace; it eases back to the drawn gun's
/// crosshairCenterMinSpace and stays under its crosshairCenterMaxSpace, and the aim point eases
/// back at the gun's spreadRecoverSpeed.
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
			// The shots' spread on the aim point eases back onto the camera's axis.
			Vector3 aim = plAtts.target.localPosition;
			plAtts.target.localPosition = Vector3.Lerp(aim, new Vector3(0, 0, aim.z), gunAtt.spreadRecoverSpeed);
		}
	}
}
