using UnityEngine;

/// <summary>
/// The images the weapon offer popup shows, one per weapon from 2 to 7. Their names are what
/// ShopManager.BuyWeapon matches: Pistol, Magnum, Mp5, Thompson, Uzi, M16.
/// </summary>
public class WeaponOffer : MonoBehaviour
{
	public Sprite Weapon_2, Weapon_3, Weapon_4, Weapon_5, Weapon_6, Weapon_7;
}
