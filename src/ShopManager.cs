/*
 * Runs the shop for ammo refills, cars and weapons bought with soft currency, and for currency
 * packs bought with real money through Unibill. Awake initialises Unibill and caches its items,
 * and onPurchased stays subscribed while the component is enabled so completed packs credit
 * currency. Soft-currency buys check MainManager.instance.SoftCurrency and deduct the price. Car
 * and weapon buys also update Player.instance and save through SaveManager. Weapon ownership is
 * read by reflection from Player fields named Weapon_N_Unlocked, where shop number num maps to N =
 * num+1. SelectWeapon stores a choice for BuySelectedWeapon, and IsOffer makes BuyWeapon take the
 * weapon from the offer popup at half price.
 */
using UnityEngine;
using UnityEngine.UI;
using Unibill;

public class ShopManager : MonoBehaviour
{
	public static ShopManager instance;
	
	/// <summary>
	/// Indexed directly by car number, so entry 0 is the price of car number 0.
	/// </summary>
	public int[] CarPrices;
	/// <summary>
	/// Indexed by shop weapon number minus one. Entry 0 prices shop weapon 1, whose unlock field is
	/// Weapon_2_Unlocked.
	/// </summary>
	public int[] WeaponPrices;
	
	/// <summary>
	/// CheckWeaponShopLocks shows element k when Weapon_(k+2)_Unlocked is true.
	/// </summary>
	public GameObject[] WeaponLocks;
	public Text[] WeaponPricesText;
	
	public Sprite[] WeaponImages;
	public Sprite[] CarImages;
	
	/// <summary>
	/// Unibill's purchasable items in its own order. BuySoftCurrencyPack and onPurchased refer to
	/// them only by position.
	/// </summary>
	private PurchasableItem[] items;
	
	/// <summary>
	/// Buying weapons, direct from gameplay.
	/// </summary>
	[HideInInspector]
	public bool IsOffer = false;
	
	/// <summary>
	/// Weapon shop stars.
	/// </summary>
	public Sprite 		EmptyStar,FullStar;
	public GameObject[] WeaponShop_DamageStars;
	public GameObject[] WeaponShop_ClipStars;
	public GameObject[] WeaponShop_FireRateStars;
	
	public GameObject SelectedWeaponLock;
	public Text 	  SelectedWeaponPrice;
	public Text 	  SelectedWeaponPTB;
	public Image 	  SelectedWeaponImage;
	
	/// <summary>
	/// SelectWeapon stores the shop number here and BuySelectedWeapon buys it. The value is 0 until
	/// a weapon is selected.
	/// </summary>
	private int		  SelectedWeaponInt;
	
	void Awake()
	{
		instance = this;
		
		/// Starting Unibill
		Unibiller.Initialise(null);
		
		items = Unibiller.AllPurchasableItems;
	}
	
	void OnEnable()
	{
		Debug.Log ("Unibill add Listener");
		
		// Subscribing here and removing the handler in OnDisable means completed purchases reach
		// onPurchased only while the shop is enabled. Re-enabling never adds a second handler.
		Unibiller.onPurchaseCompleteEvent += onPurchased;
	}
	
	void OnDisable()
	{
		Debug.Log ("Unibill remove Listener");
		
		Unibiller.onPurchaseCompleteEvent -= onPurchased;
	}
	
	public void CheckWeaponShopLocks()
	{
		// i runs from 2 to WeaponLocks.Length + 1, so lock index i-2 pairs with field
		// Weapon_i_Unlocked; with 3 locks it reads fields 2, 3 and 4. GetField returns null for a
		// missing name, so every lock needs a matching field.
		for(int i = 2;i <= WeaponLocks.Length+1;i++)
		{
			if( Player.instance.GetType().GetField("Weapon_"+i+"_Unlocked").GetValue(Player.instance).Equals(true) )
			{
				WeaponLocks[i-2].SetActive(true);
			}
			else
			{
				WeaponLocks[i-2].SetActive(false);
			}
		}
		
		for(int i = 0;i < WeaponPricesText.Length;i++)
		{
			WeaponPricesText[i].text = WeaponPrices[i].ToString();
		}
	}
	
	public void SelectWeapon(int num)
	{
		SelectedWeaponInt = num;
		
		
		// Shop number num maps to field Weapon_(num+1)_Unlocked. A locked weapon hides the lock
		// object and shows the buy prompt; an owned one shows the lock object and clears the
		// prompt.
		if( Player.instance.GetType().GetField("Weapon_"+(num+1)+"_Unlocked").GetValue(Player.instance).Equals(false) )
		{
			SelectedWeaponLock.SetActive(false);
			SelectedWeaponPTB.text = "Press here to buy";
		}
		else
		{
			SelectedWeaponLock.SetActive(true);
			SelectedWeaponPTB.text = string.Empty;
		}
		
		SelectedWeaponPrice.text = WeaponPrices[num-1].ToString();
		SelectedWeaponImage.sprite = WeaponImages[num-1];
		
		// Star ratings are fixed for shop numbers 1 to 6. Any other number leaves the stars from
		// the previous selection.
		if(num == 1)
		{
			SetStars(WeaponShop_DamageStars,1);
			SetStars(WeaponShop_ClipStars,1);
			SetStars(WeaponShop_FireRateStars,2);
		}
		
		if(num == 2)
		{
			SetStars(WeaponShop_DamageStars,4);
			SetStars(WeaponShop_ClipStars,1);
			SetStars(WeaponShop_FireRateStars,1);
		}
		
		if(num == 3)
		{
			SetStars(WeaponShop_DamageStars,2);
			SetStars(WeaponShop_ClipStars,2);
			SetStars(WeaponShop_FireRateStars,2);
		}
		
		if(num == 4)
		{
			SetStars(WeaponShop_DamageStars,3);
			SetStars(WeaponShop_ClipStars,3);
			SetStars(WeaponShop_FireRateStars,2);
		}
		
		if(num == 5)
		{
			SetStars(WeaponShop_DamageStars,2);
			SetStars(WeaponShop_ClipStars,2);
			SetStars(WeaponShop_FireRateStars,5);
		}
		
		if(num == 6)
		{
			SetStars(WeaponShop_DamageStars,4);
			SetStars(WeaponShop_ClipStars,4);
			SetStars(WeaponShop_FireRateStars,4);
		}
	}
	
	public void BuySelectedWeapon()
	{
		BuyWeapon(SelectedWeaponInt);
	}
	
	void SetStars(GameObject[] List, int A)
	{
		// The first A stars get FullStar and the rest get EmptyStar. With five stars and A = 2,
		// two are full and three are empty; an A at or above the length fills them all.
		for(int i = 0;i < List.Length;i++)
		{
			if(i < A)
			{
				List[i].GetComponent<Image>().sprite = FullStar;
			}
			else
			{
				List[i].GetComponent<Image>().sprite = EmptyStar;
			}
		}
	}
	
	//{{{{{{Shop methods, for buying stuff}}}}}}
	
	public void BuySoftCurrencyPack(int num)
	{
		// num is a 1-based pack number, so pack 1 buys items[0]. The currency is credited later,
		// in onPurchased.
		Unibiller.initiatePurchase(items[num-1], string.Empty);
	}
	
	public void BuyAmmoRefill()
	{
		// The refill costs 100 soft currency, and a balance of exactly 100 is enough.
		if(MainManager.instance.SoftCurrency >= 100)
		{
			MainManager.instance.SM.PlayBuyItem();
			
			MainManager.instance.AddSoftCurrency(-100);
			Player.instance.SpawnAmmoBox();
			
			if(Analytics.gua != null)
			{
				Analytics.gua.sendEventHit("Shop","Bought","Ammo Refill",0);
			}
		}
		else
		{
			MainManager.instance.ShowNotEnoughMoneyPOP();
		}
	}
	
	public void buyCar(string TypeString)
	{
		// TypeString holds the car number in characters 0 and 1 and the skin in characters 3 and
		// 4; character 2 is skipped. For example, "03_02" gives car 3 and skin 2.
		int CarNumber = int.Parse(TypeString.Substring(0,2));
		int CarSkin   = int.Parse(TypeString.Substring(3,2));
		
		
		bool DoPurchase = true;
		
		// A purchase is refused only when both the car number and the skin match the current car.
		// A new skin for the owned car costs the full car price.
		if(CarNumber == Player.instance.PlayerCarType)
		{
			DoPurchase = false;
			
			if(CarSkin != Player.instance.PlayerCarSkin)
			{
				DoPurchase = true;
			}
		}
		
		if(DoPurchase == true)
		{
			int carPrice = CarPrices[CarNumber];
			
			if(MainManager.instance.SoftCurrency >= carPrice)
			{
				MainManager.instance.AddSoftCurrency(-carPrice);
				MainManager.instance.SM.PlayBuyItem();
				
				Player.instance.PlayerCarType = CarNumber;
				
				Player.instance.PlayerCarSkin = CarSkin;
				
				Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought a new Car!",2f);
				
				// SaveGame with its default argument stores the new car and skin when a save
				// already exists.
				SaveManager.instance.SaveGame();
				
				Player.instance.SpawnPlayerCar(false);
				
				if(CarNumber >= 2)
				{
					if(PlayerPrefs.GetInt("AskForRating") != 1)
					{
						MainManager.instance.ShowRateGamePop();
					}
				}
				
				if(Analytics.gua != null)
				{
					Analytics.gua.sendEventHit("Shop","Bought","Car: "+CarNumber,0);
				}
			}
			else
			{
				MainManager.instance.ShowNotEnoughMoneyPOP();
			}
		}
		else
		{
			Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You already own this car!",2f);
		}
	}
	
	public void BuyWeaponInOffer()
	{
		IsOffer = true;
		
		BuyWeapon(0);
	}
	
	public void BuyWeapon(int num)
	{
		int currentPrice = 0;
		
		
		// This lookup runs on every call, so WeaponOfferPop needs a WeaponImage child with an
		// Image even for normal purchases.
		Image SpraiteImage = MainManager.instance.WeaponOfferPop.transform.Find("WeaponImage").GetComponent<Image>();
		
		// In an offer, the popup sprite name picks shop number 1 to 6 and replaces the num
		// argument. A name that matches none of them leaves num unchanged.
		if(IsOffer == true)
		{
			if(SpraiteImage.sprite.name == "Pistol")
			{
				num = 1;
			}
			
			if(SpraiteImage.sprite.name == "Magnum")
			{
				num = 2;
			}
			
			if(SpraiteImage.sprite.name == "Mp5")
			{
				num = 3;
			}
			
			if(SpraiteImage.sprite.name == "Thompson")
			{
				num = 4;
			}
			
			if(SpraiteImage.sprite.name == "Uzi")
			{
				num = 5;
			}
			
			if(SpraiteImage.sprite.name == "M16")
			{
				num = 6;
			}
		}
		
		
		//if the weapon is not unlocked do the purchase shit
		if( Player.instance.GetType().GetField("Weapon_"+(num+1)+"_Unlocked").GetValue(Player.instance).Equals(false) )
		{
			currentPrice = WeaponPrices[num-1];
			
			if(IsOffer == true)
			{
				// The offer price is halved with integer division, so 501 becomes 250.
				currentPrice /= 2;
			}
			
			if(MainManager.instance.SoftCurrency >= currentPrice)
			{
				MainManager.instance.AddSoftCurrency(-currentPrice);
				MainManager.instance.SM.PlayBuyItem();
				
				if(num == 1)
				{
					Player.instance.Weapon_2_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Pistol!",2f);
				}
				if(num == 2)
				{
					Player.instance.Weapon_3_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Magnum!",2f);
				}
				if(num == 3)
				{
					Player.instance.Weapon_4_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Mp5!",2f);
				}
				if(num == 4)
				{
					Player.instance.Weapon_5_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Thompson!",2f);
				}
				if(num == 5)
				{
					Player.instance.Weapon_6_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Uzi!",2f);
				}
				if(num == 6)
				{
					Player.instance.Weapon_7_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the M16!",2f);
				}
				if(num == 7)
				{
					Player.instance.Weapon_8_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Pistol!",2f);
				}
				if(num == 8)
				{
					Player.instance.Weapon_9_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Pistol!",2f);
				}
				if(num == 9)
				{
					Player.instance.Weapon_10_Unlocked = true;
					
					Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You bought the Pistol!",2f);
				}
				
				SaveManager.instance.SaveGame();
				
				// SpawnWeapon gets num+1, the same slot number as the unlock field just set.
				Player.instance.SpawnWeapon(num+1);
				
				MainManager.instance.CloseWeaponOfferPop();
				
				
				if(num >= 4)
				{
					if(PlayerPrefs.GetInt("AskForRating") != 1)
					{
						MainManager.instance.ShowRateGamePop();
					}
				}
				
				if(IsOffer == true)
				{
					if(Analytics.gua != null)
					{
						Analytics.gua.sendEventHit("Shop","BoughtAsSpecialOffer","Weapon: "+SpraiteImage.sprite.name,0);
					}
				}
				else
				{
					if(Analytics.gua != null)
					{
						Analytics.gua.sendEventHit("Shop","Bought","Weapon: "+num,0);
					}
				}
			}
			else
			{
				MainManager.instance.ShowNotEnoughMoneyPOP();
			}
		}
		else
		{
			Player.instance.GetComponent<PlayerAtts>().hud.ChangeInfoText("You already own this weapon!",2f);
		}
	}
	
	void onPurchased(PurchaseEvent e)
	{
		Debug.Log("Unibill purchase completed in Menu_Shop_HardCurrency.cs");
		
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		
		Debug.Log("Receipt: " + e.Receipt);
		
		Debug.Log(string.Format("{0} has now been purchased {1} times.",e.PurchasedItem.name,Unibiller.GetPurchaseCount(e.PurchasedItem)));
		
		
		// Packs are matched by Id against the first six cached items and credit 1000 to 50000 soft
		// currency in item order, so items must hold at least six entries.
		if(e.PurchasedItem.Id == items[0].Id)
		{
			MainManager.instance.AddSoftCurrency(1000);
		}
		if(e.PurchasedItem.Id == items[1].Id)
		{
			MainManager.instance.AddSoftCurrency(2000);
		}
		if(e.PurchasedItem.Id == items[2].Id)
		{
			MainManager.instance.AddSoftCurrency(5000);
		}
		if(e.PurchasedItem.Id == items[3].Id)
		{
			MainManager.instance.AddSoftCurrency(10000);
		}
		if(e.PurchasedItem.Id == items[4].Id)
		{
			MainManager.instance.AddSoftCurrency(20000);
		}
		if(e.PurchasedItem.Id == items[5].Id)
		{
			MainManager.instance.AddSoftCurrency(50000);
		}
		
		if(Analytics.gua != null)
		{
			Analytics.gua.sendEventHit("Shop","Bought","CurrencyPack_"+e.PurchasedItem.Id,0);
		}
		
		/// Force close all menus after the purchase to avoid the bug where the unibill window is still open.
		MainManager.instance.CloseAllMenus();
		
		// After any completed pack purchase, the menus are closed and the rating popup is shown
		// unless AskForRating equals 1.
		if(PlayerPrefs.GetInt("AskForRating") != 1)
		{
			MainManager.instance.ShowRateGamePop();
		}
	}
}
