using UnityEngine;

/// <summary>
/// A pickup of spare magazines, one count per bullet style. The player walking into it takes them,
/// up to PlayerAtts.maxMagz, and the box is gone.
/// </summary>
public class AmmoBox : MonoBehaviour
{
	public int[] magzInBox = new int[3];

	void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag("Player")) return;

		PlayerAtts plAtts = col.GetComponent<PlayerAtts>();
		for (int i = 0; i < magzInBox.Length; i++)
			plAtts.currentMagz[i] = Mathf.Min(plAtts.currentMagz[i] + magzInBox[i], plAtts.maxMagz[i]);
		MainManager.instance.SM.PlayAmmoPickup();
		// The reserve shown is the one of the gun in use, as ReloadDone shows it.
		if (plAtts.lastGun != null)
			plAtts.hud.PrintAmmoText(plAtts.currentMagz[plAtts.lastGun.GetComponent<GunAtt>().bulletStyle - 1], false);
		Destroy(gameObject);
	}
}
