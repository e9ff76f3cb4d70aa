using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's HUD: a timed info line, the clip and reserve counts, the weapon sprite and the
/// weapon menu. The menu is the object named "Menu", active only while open; the player's MenuDown
/// opens or closes it.
/// </summary>
public class Hud : MonoBehaviour
{
	public Text infoText;
	public Text clipText;
	public Text magzText;
	public Image weaponImage;
	public GameObject menu;
	/// <summary>
	/// Ten slots, each with a MenuItemHolder and an Image. Slot i holds the player's Guns[i], since
	/// both are filled in pickup order.
	/// </summary>
	public MenuItemHolder[] menuItems;
	SetupAndUserInput userInput;
	float infoTextUntil;

	void Start()
	{
		userInput = MainManager.instance.PlayerCharacterGameObject.GetComponent<SetupAndUserInput>();
	}

	void Update()
	{
		if (Time.time > infoTextUntil)
			infoText.text = string.Empty;

		if (userInput.MenuDown)
		{
			menu.SetActive(!menu.activeSelf);
			userInput.SetMenuDownVar();
		}
	}

	/// <summary>
	/// Shows the text for that many seconds. A new call replaces the text and its time.
	/// </summary>
	public void ChangeInfoText(string text, float seconds)
	{
		infoText.text = text;
		infoTextUntil = Time.time + seconds;
	}

	/// <summary>
	/// Writes the clip count when clip is true, else the reserve count.
	/// </summary>
	public void PrintAmmoText(int count, bool clip)
	{
		if (clip)
			clipText.text = "" + count;
		else
			magzText.text = "" + count;
	}

	/// <summary>
	/// Shows the player's lastGun. Gangsters call this too; it always shows the player's gun.
	/// </summary>
	public void ChooseAWeaponSpriteOnStart()
	{
		Transform lastGun = MainManager.instance.PlayerCharacterGameObject.GetComponent<PlayerAtts>().lastGun;
		if (lastGun != null)
			weaponImage.sprite = lastGun.GetComponent<GunAtt>().hudImage;
	}

	/// <summary>
	/// Puts the gun in the first free slot and returns its index, or -1 when all slots are taken.
	/// </summary>
	public int AddGoToMenu(GameObject go)
	{
		for (int i = 0; i < menuItems.Length; i++)
		{
			if (menuItems[i].go == null)
			{
				menuItems[i].go = go;
				menuItems[i].GetComponent<Image>().sprite = go.GetComponent<GunAtt>().hudImage;
				menuItems[i].gameObject.SetActive(true);
				return i;
			}
		}
		return -1;
	}
}
