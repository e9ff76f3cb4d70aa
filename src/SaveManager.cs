/*
 * Keeps game progress in PlayerPrefs and copies it to and from the MainManager and Player
 * singletons, through one instance that survives scene loads. SaveGame writes the live currency,
 * car, skin and weapon unlock flags. When no save exists yet, or when a reset is forced, it writes
 * a full default profile instead and then calls LoadGame. LoadGame copies the values back; if the
 * save is missing it first calls SaveGame(false), which writes the defaults and loads them in
 * turn. Both methods need MainManager.instance and Player.instance to be set, and unlock flags are
 * stored as 1 or 0.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
	
	/// <summary>
	/// Awake sets this to the most recently awakened SaveManager, so other scripts reach saving
	/// through SaveManager.instance.
	/// </summary>
	public static SaveManager instance;
	
	// Use this for initialization
	void Awake ()
	{		
		instance = this;
		
		// Renaming the object and marking it DontDestroyOnLoad keep this manager, and the instance
		// reference, alive across scene changes.
		transform.name = "SaveManager";
		DontDestroyOnLoad(gameObject);
	}
	
	
	/// <summary>
	/// Passing true for FirstSaveOveride takes the default branch even when a save exists, which
	/// overwrites progress. The regular branch writes only currency, car, skin and weapon unlocks.
	/// Skill, ammo, armor and equipped-weapon keys are written only by the default branch.
	/// </summary>
	public void SaveGame(bool FirstSaveOveride = false)
	{
		if(PlayerPrefs.HasKey("SoftCurrency") && FirstSaveOveride == false)
		{
			PlayerPrefs.SetInt ("SoftCurrency",MainManager.instance.SoftCurrency);
			PlayerPrefs.SetInt ("HardCurrency",MainManager.instance.HardCurrency);
			
			PlayerPrefs.SetInt ("OwnedCar",Player.instance.PlayerCarType);
			PlayerPrefs.SetInt ("PlayerCarSkin",Player.instance.PlayerCarSkin);
			
			// Each unlock flag is stored as 1 or 0, and LoadGame treats only 1 as unlocked.
			if(Player.instance.Weapon_2_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_2_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_2_Unlocked",0);}
			if(Player.instance.Weapon_3_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_3_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_3_Unlocked",0);}
			if(Player.instance.Weapon_4_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_4_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_4_Unlocked",0);}
			if(Player.instance.Weapon_5_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_5_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_5_Unlocked",0);}
			if(Player.instance.Weapon_6_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_6_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_6_Unlocked",0);}
			if(Player.instance.Weapon_7_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_7_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_7_Unlocked",0);}
			if(Player.instance.Weapon_8_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_8_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_8_Unlocked",0);}
			if(Player.instance.Weapon_9_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_9_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_9_Unlocked",0);}
			if(Player.instance.Weapon_10_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_10_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_10_Unlocked",0);}
			if(Player.instance.Weapon_11_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_11_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_11_Unlocked",0);}
			if(Player.instance.Weapon_12_Unlocked == true){
				PlayerPrefs.SetInt ("Weapon_12_Unlocked",1);}else{
					PlayerPrefs.SetInt ("Weapon_12_Unlocked",0);}
		}
		else	///first time setup
		{
			// The default profile has no currency, car 1 with skin 1, weapons 2 to 12 locked,
			// aiming, stamina, health and level at 1, and starting ammo of 30, 20 and 10.
			PlayerPrefs.SetInt ("SoftCurrency",0);
			PlayerPrefs.SetInt ("HardCurrency",0);
			
			PlayerPrefs.SetInt ("OwnedCar",1);
			PlayerPrefs.SetInt ("PlayerCarSkin",1);    
			
			PlayerPrefs.SetInt ("EquippedWeapon",1);
			
			PlayerPrefs.SetInt ("Weapon_2_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_3_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_4_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_5_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_6_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_7_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_8_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_9_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_10_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_11_Unlocked",0);
			PlayerPrefs.SetInt ("Weapon_12_Unlocked",0);
			
			PlayerPrefs.SetInt ("Player_SkillPoints",0);
			PlayerPrefs.SetInt ("Player_Aiming",1);
			PlayerPrefs.SetInt ("Player_Stamina",1);
			PlayerPrefs.SetInt ("Player_Health",1);
			PlayerPrefs.SetInt ("Player_Experience",0);
			PlayerPrefs.SetInt ("Player_Level",1);
			
			PlayerPrefs.SetInt ("PistolAmmo",30);
			PlayerPrefs.SetInt ("RifleAmmo",20);
			PlayerPrefs.SetInt ("ShotgunAmmo",10);
			
			PlayerPrefs.SetInt ("BodyArmor",0);
			
			// Loading here pushes the defaults into MainManager and Player. Because SoftCurrency
			// now exists, LoadGame takes its read branch and does not call back into SaveGame.
			LoadGame();
		}
	}
	
	
	public void LoadGame()
	{
		// With no save, SaveGame(false) writes the defaults and calls LoadGame itself, so the live
		// objects hold the default values before this call returns.
		if(!PlayerPrefs.HasKey("SoftCurrency")){SaveGame(false);
		}
		else
		{
			MainManager.instance.SoftCurrency = PlayerPrefs.GetInt ("SoftCurrency");
			MainManager.instance.HardCurrency = PlayerPrefs.GetInt ("HardCurrency");
			
			Player.instance.PlayerCarType = PlayerPrefs.GetInt ("OwnedCar");
			Player.instance.PlayerCarSkin = 	PlayerPrefs.GetInt ("PlayerCarSkin");
			
			// Any stored value other than 1 reads as locked. GetInt returns 0 for an absent key,
			// so a missing flag also means locked.
			if(PlayerPrefs.GetInt ("Weapon_2_Unlocked") == 1){Player.instance.Weapon_2_Unlocked = true;}else{Player.instance.Weapon_2_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_3_Unlocked") == 1){Player.instance.Weapon_3_Unlocked = true;}else{Player.instance.Weapon_3_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_4_Unlocked") == 1){Player.instance.Weapon_4_Unlocked = true;}else{Player.instance.Weapon_4_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_5_Unlocked") == 1){Player.instance.Weapon_5_Unlocked = true;}else{Player.instance.Weapon_5_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_6_Unlocked") == 1){Player.instance.Weapon_6_Unlocked = true;}else{Player.instance.Weapon_6_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_7_Unlocked") == 1){Player.instance.Weapon_7_Unlocked = true;}else{Player.instance.Weapon_7_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_8_Unlocked") == 1){Player.instance.Weapon_8_Unlocked = true;}else{Player.instance.Weapon_8_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_9_Unlocked") == 1){Player.instance.Weapon_9_Unlocked = true;}else{Player.instance.Weapon_9_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_10_Unlocked") == 1){Player.instance.Weapon_10_Unlocked = true;}else{Player.instance.Weapon_10_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_11_Unlocked") == 1){Player.instance.Weapon_11_Unlocked = true;}else{Player.instance.Weapon_11_Unlocked = false;}
			if(PlayerPrefs.GetInt ("Weapon_12_Unlocked") == 1){Player.instance.Weapon_12_Unlocked = true;}else{Player.instance.Weapon_12_Unlocked = false;}
		}
	}
	
	
}
