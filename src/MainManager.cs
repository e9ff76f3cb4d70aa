/*
 * Central scene controller that other code reaches through the static instance set in Awake. Start
 * gathers the tagged traffic cars and pedestrians, and the StartGame coroutine links them to their
 * AiManager components, loads the save, equips the player and opens the start popup. Every frame,
 * Update handles Escape and offers a shootout after 120 seconds outside any mission. Every 31
 * frames it also starts a coroutine that switches hood areas on or off by their distance to the
 * player. The class also owns the currency totals, small round-robin pools of ragdolls and impact
 * effects, the menus and popups with their Paused flag, and the banner and ad screens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other components can use it from their own Start onward. If several
    /// MainManagers exist, the last one to wake is kept.
    /// </summary>
    public static MainManager instance;

    public SoundManager SM;
    public string HouseAdCode;
    public string BundleIndentifier;
    /// <summary>
    /// Every menu or popup opener sets this to true. Only CloseAllMenus and CloseWeaponOfferPop set
    /// it back to false.
    /// </summary>
    public bool Paused = false;
    public bool Tutorial;
    public int SoftCurrency = 0;
    public int HardCurrency;
    public GameObject PlayerCharacterGameObject;
    public GameObject CurrentPlayerGameObject;
    public GameObject PlayerSpawn;
    public GameObject PlayerCarSpawn;
    public GameObject MiniMap;
    [HideInInspector]
    public List<GameObject> PlayerCars = new List<GameObject>();
    [HideInInspector]
    public GameObject[] TrafficCars;
    [HideInInspector]
    public GameObject[] TrafficPedestrians;

    public Text GangstersLeftText;
    public Text StartMissionText;
    public Text PlayerHealthText;
    public Text SoftCurrencyText;
    public Text HardCurrencyText;
    public Text SoftCurrencyInShopMenuText;

    /// <summary>
    /// Each ImpactUsed counter is the next slot in the ImpactArray with the same number. The
    /// starting value of 100 is above 9, so the first SpawnPooledImpactEffect call resets every
    /// counter to 0.
    /// </summary>
    private int ImpactUsed_1 = 100;
    private int ImpactUsed_2 = 100;
    private int ImpactUsed_3 = 100;
    private int ImpactUsed_4 = 100;
    private int ImpactUsed_5 = 100;
    private int ImpactUsed_6 = 100;
    private int ImpactUsed_7 = 100;
    private int ImpactUsed_8 = 100;
    private int ImpactUsed_9 = 100;
    /// <summary>
    /// SpawnPooledImpactEffect finds these arrays by name through reflection, so they must stay
    /// public and keep the names ImpactArray_1 to ImpactArray_9. Each array needs at least 10
    /// entries, because indices 0 to 9 are used.
    /// </summary>
    public GameObject[] ImpactArray_1;
    public GameObject[] ImpactArray_2;
    public GameObject[] ImpactArray_3;
    public GameObject[] ImpactArray_4;
    public GameObject[] ImpactArray_5;
    public GameObject[] ImpactArray_6;
    public GameObject[] ImpactArray_7;
    public GameObject[] ImpactArray_8;
    public GameObject[] ImpactArray_9;

    /// <summary>
    /// Starts at 100 so that the first SpawnPooledRagDoll call rolls over to slot 0.
    /// </summary>
    private int RagdollUsed = 100;
    public GameObject[] RagdollArray;

    public GameObject[] PooledLabelArray;

    public GameObject ShopMenu;
    public GameObject WeaponShopMenu;
    public GameObject SoftCurrencyShopMenu;
    public GameObject CarShopMenu;
    public GameObject NotEnoughMoneyPop;
    public GameObject NotEnoughAmmoPop;
    public GameObject WeaponOfferPop;
    public GameObject ShootoutFinishedPop;
    public GameObject PackageFinishedPop;
    public GameObject RaceFinishedPop;
    public GameObject PlayerDiedPop;
    public GameObject RateGamePop;
    public GameObject CloseGamePop;
    public GameObject AskForShootoutPop;
    public GameObject QuitGangWarPop;
    public GameObject OwnGangPop;
    public GameObject StartGangWarPop;
    public GameObject StartRaceMissionPop;
    public GameObject QuitRaceMissionPop;
    public GameObject StartPackageMissionPop;
    public GameObject QuitPackageMissionPop;
    public GameObject FailedRaceMissionPop;
    public GameObject MissionsMenu;
    public GameObject sellCarPop;
    public GameObject StartGamePop;

    public LayerMask LockonLayers;

    public GameObject TutorialArea;

    /// <summary>
    /// CheckDistancesToHoods never visits index 0 or the last index. HoodAreasDistanceGOs must
    /// match this array index for index.
    /// </summary>
    public GameObject[] HoodAreas;

    public GameObject[] HoodAreasDistanceGOs;

    /// <summary>
    /// Seconds spent outside any shootout, package or race. Any running mission resets it, and so
    /// does each 120-second check.
    /// </summary>
    private float TimeWithoutMission;
    public GameObject LoadingScreen;
    public GameObject LoadingScreenTXT;
    public GameObject AlphaScreen;
    public GameObject MenuBackgroundScreen;
    public GameObject LoadingScreenBlack;

    /// <summary>
    /// Counts frames, not seconds, between hood distance checks.
    /// </summary>
    private int CheckHoodActiveTimer;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Tag searches only return active objects, so traffic that is inactive at this point is
        // left out of both arrays.
        TrafficCars = GameObject.FindGameObjectsWithTag("AiCar");
        TrafficPedestrians = GameObject.FindGameObjectsWithTag("AiPedestrian");


        StartCoroutine(StartGame());

    }

    IEnumerator StartGame()
    {
        CloseMiniMap();
        LoadingScreen.SetActive(true);

        // Handlers are added each time StartGame runs; OnDestroy removes them.
        AdmobAdAgent.OnAdShown += OnBannerShow;
        AdmobAdAgent.OnReceiveAd += OnBannerReceived;
        AdmobAdAgent.OnFailedToReceiveAd += OnAdFailed;

        int a = 0;
        while (a < TrafficCars.Length)
        {
            // Every car gets the same shared array, and its loop index becomes its CarID; for
            // example, the third car found gets CarID 2.
            TrafficCars[a].GetComponent<AiManager>().AIcars = TrafficCars;
            TrafficCars[a].GetComponent<AiManager>().CarID = a;
            a++;
        }
        foreach (GameObject Pedestrian in TrafficPedestrians) Pedestrian.GetComponent<AiManager>().AIPedestrians = TrafficPedestrians;
        yield return new WaitForSeconds(1);
        // The save is loaded before the weapon and car spawn calls and before UpdatePlayerInfo
        // fills in the on-screen values.
        SaveManager.instance.LoadGame();
        Player.instance.SpawnWeapon(1);
        Player.instance.AddAllOwnedWeapons();
        Player.instance.SpawnPlayerCar(true);
        UpdatePlayerInfo();
        yield return new WaitForSeconds(1);
        StartGamePop.SetActive(true);
        // Only the text is hidden here; the loading screen object itself stays active.
        LoadingScreenTXT.SetActive(false);

    }

    /// <summary>
    /// Set to true when a banner arrives and to false when a request fails. ShowBanner uses it to
    /// choose between showing the banner and requesting a new one.
    /// </summary>
    private bool bannerIsLoaded;

    private void ShowBanner()
    {
        Debug.Log("Attempting banner disaply");
        if (bannerIsLoaded)
        {
            AdmobAd.Instance().ShowBannerAd();
        }
        else
        {
            // When no banner has arrived yet, a load is requested instead. OnBannerReceived then
            // sets the flag, so a later call shows the banner.
            AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.Smart_Banner, AdmobAd.AdLayout.Bottom);
        }
    }

    private void HideBanner()
    {
        AdmobAd.Instance().HideBannerAd();
    }

    private void OnBannerReceived()
    {
        Debug.Log("Banner received");
        bannerIsLoaded = true;
    }


    private void OnAdFailed(string err)
    {
        Debug.Log("Banner failed: " + err);
        bannerIsLoaded = false;
    }

    private void OnBannerShow()
    {
        Debug.Log("Banner activated and showing");
    }

    void OnDestroy()
    {
        // Removes the three handlers added in StartGame, so the static events no longer point at
        // this destroyed object.
        AdmobAdAgent.OnAdShown -= OnBannerShow;
        AdmobAdAgent.OnReceiveAd -= OnBannerReceived;
        AdmobAdAgent.OnFailedToReceiveAd -= OnAdFailed;
    }


    public void PlayGameAfterClickStart()
    {
        StartGamePop.SetActive(false);
        // The ad coroutine and the banner call start in the same frame; ShowBanner does not wait
        // for the coroutine to finish.
        StartCoroutine(ShowAdvertisement());
        ShowBanner();
    }
    void Update()
    {
        // On Android the back button arrives as KeyCode.Escape, so it also steps back through the
        // menus.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OneMenuBack();
        }
        if (Player.instance.IsInShootout == false && Player.instance.IsInPackage == false && Player.instance.IsInRace == false)
        {
            // The timer only runs while no shootout, package or race is active, and any active
            // mission resets it to 0.
            TimeWithoutMission += Time.deltaTime;
            if (TimeWithoutMission > 120)
            {
                TimeWithoutMission = 0;

                // The current hood is refreshed before it is compared, and hood 1 never triggers
                // the offer. For example, after 120 s in hood 3 the shootout popup opens. The
                // counter restarts from 0 either way.
                Player.instance.CheckCurrentHood();
                if (Player.instance.CurrentHood != 1)
                {
                    ShowAskForShootoutPop();
                }
            }
        }
        else
        {
            TimeWithoutMission = 0;
        }


        // Counted in frames, so the spacing in seconds depends on frame rate. At 60 fps a new
        // check starts about every half second.
        CheckHoodActiveTimer++;
        if (CheckHoodActiveTimer > 30)
        {
            CheckHoodActiveTimer = 0;
            StartCoroutine(CheckDistancesToHoods());
        }
    }

    IEnumerator CheckDistancesToHoods()
    {
        // Checks one hood per frame, starting at index 1 and stopping before the last index; with
        // 5 hood areas it visits indices 1, 2 and 3 over three frames. A hood turns on within 130
        // units and off at 130 or more. Nothing changes while a shootout runs, so the hood being
        // fought in stays active even after the player leaves its radius.
        if (Player.instance.IsInShootout == false)
        {
            int p = 1;
            while (p < HoodAreas.Length-1)
            {
                if (HoodAreas[p].activeSelf == false)
                {

                    if (Vector3.Distance(CurrentPlayerGameObject.transform.position, HoodAreasDistanceGOs[p].transform.position) < 130)
                    {
                        HoodAreas[p].SetActive(true);
                    }
                }
                else
                {
                    if (Vector3.Distance(CurrentPlayerGameObject.transform.position, HoodAreasDistanceGOs[p].transform.position) >= 130)
                    {
                        HoodAreas[p].SetActive(false);
                    }
                }
                yield return null;
                p++;
            }
        }
    }

    public void AddSoftCurrency(int A)
    {
        // Every change is saved at once through SaveManager and shown right away, so callers need
        // to do neither.
        SoftCurrency += A;
        SaveManager.instance.SaveGame(false);
        UpdatePlayerInfo();
    }

    public void AddHardCurrency(int A)
    {
        HardCurrency += A;
        SaveManager.instance.SaveGame(false);
        UpdatePlayerInfo();
    }

    public void UpdatePlayerInfo()
    {
        // Called after loading and after each currency change. The soft total is written both to
        // the HUD and to the shop menu text.
        PlayerHealthText.text = "" + Player.instance.Health;
        SoftCurrencyText.text = "" + SoftCurrency;
        SoftCurrencyInShopMenuText.text = "" + SoftCurrency;
        HardCurrencyText.text = "" + HardCurrency;
    }

    public GameObject SpawnPooledRagDoll()
    {
        // Round-robin over the first five ragdolls: the index goes 0, 1, 2, 3, 4 and then back to
        // 0, so the sixth call reuses the first ragdoll. RagdollArray needs at least 5 entries.
        RagdollUsed++;
        if (RagdollUsed >= 5)
        {
            RagdollUsed = 0;
        }
        return RagdollArray[RagdollUsed];
    }

    public void SpawnPooledImpactEffect(Vector3 POS, Vector3 LookPOS, int Type)
    {
        // All nine counters are wrapped before the lookup, so each pool cycles through slots 0 to
        // 9. For example, after the tenth use of type 3 its counter is 10; the next call resets it
        // and reuses slot 0.
        if (ImpactUsed_1 > 9)
        {
            ImpactUsed_1 = 0;
        }
        if (ImpactUsed_2 > 9)
        {
            ImpactUsed_2 = 0;
        }
        if (ImpactUsed_3 > 9)
        {
            ImpactUsed_3 = 0;
        }
        if (ImpactUsed_4 > 9)
        {
            ImpactUsed_4 = 0;
        }
        if (ImpactUsed_5 > 9)
        {
            ImpactUsed_5 = 0;
        }
        if (ImpactUsed_6 > 9)
        {
            ImpactUsed_6 = 0;
        }
        if (ImpactUsed_7 > 9)
        {
            ImpactUsed_7 = 0;
        }
        if (ImpactUsed_8 > 9)
        {
            ImpactUsed_8 = 0;
        }
        if (ImpactUsed_9 > 9)
        {
            ImpactUsed_9 = 0;
        }
        // The field name is built from Type, so Type 4 reads ImpactArray_4. Type must be from 1 to
        // 9, because no field exists for any other value and the lookup fails.
        GameObject[] ArrayUsed = (GameObject[])this.GetType().GetField("ImpactArray_" + Type).GetValue(this);

        if (Type == 1)
        {
            ArrayUsed[ImpactUsed_1].transform.position = POS;
            ArrayUsed[ImpactUsed_1].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_1].GetComponent<ParticleSystem>().Play();
            // MoveAfterSeconds later moves the effect down by 500 units and disables itself, which
            // leaves the slot ready for its next reuse.
            ArrayUsed[ImpactUsed_1].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_1++;
        }
        if (Type == 2)
        {
            ArrayUsed[ImpactUsed_2].transform.position = POS;
            ArrayUsed[ImpactUsed_2].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_2].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_2].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_2++;
        }
        if (Type == 3)
        {
            ArrayUsed[ImpactUsed_3].transform.position = POS;
            ArrayUsed[ImpactUsed_3].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_3].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_3].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_3++;
        }
        if (Type == 4)
        {
            ArrayUsed[ImpactUsed_4].transform.position = POS;
            ArrayUsed[ImpactUsed_4].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_4].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_4].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_4++;
        }
        if (Type == 5)
        {
            ArrayUsed[ImpactUsed_5].transform.position = POS;
            ArrayUsed[ImpactUsed_5].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_5].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_5].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_5++;
        }
        if (Type == 6)
        {
            ArrayUsed[ImpactUsed_6].transform.position = POS;
            ArrayUsed[ImpactUsed_6].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_6].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_6].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_6++;
        }
        if (Type == 7)
        {
            ArrayUsed[ImpactUsed_7].transform.position = POS;
            ArrayUsed[ImpactUsed_7].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_7].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_7].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_7++;
        }
        if (Type == 8)
        {
            ArrayUsed[ImpactUsed_8].transform.position = POS;
            ArrayUsed[ImpactUsed_8].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_8].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_8].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_8++;
        }
        if (Type == 9)
        {
            ArrayUsed[ImpactUsed_9].transform.position = POS;
            ArrayUsed[ImpactUsed_9].transform.LookAt(LookPOS);
            ArrayUsed[ImpactUsed_9].GetComponent<ParticleSystem>().Play();
            ArrayUsed[ImpactUsed_9].GetComponent<MoveAfterSeconds>().enabled = true;
            ImpactUsed_9++;
        }
    }

    public void CloseAllMenus()
    {
        // Clears Paused and shows the minimap again, and closing the background screen also asks
        // for the banner unless ads are disabled. StartGamePop, WeaponOfferPop, PlayerDiedPop and
        // FailedRaceMissionPop are not in this list and keep their state.
        ShopMenu.SetActive(false);
        WeaponShopMenu.SetActive(false);
        SoftCurrencyShopMenu.SetActive(false);
        NotEnoughMoneyPop.SetActive(false);
        NotEnoughAmmoPop.SetActive(false);
        RateGamePop.SetActive(false);
        CarShopMenu.SetActive(false);
        CloseGamePop.SetActive(false);
        AskForShootoutPop.SetActive(false);
        OwnGangPop.SetActive(false);
        CloseMenuBackgroundScreen();
        StartRaceMissionPop.SetActive(false);
        StartPackageMissionPop.SetActive(false);
        StartGangWarPop.SetActive(false);
        QuitPackageMissionPop.SetActive(false);
        QuitRaceMissionPop.SetActive(false);
        QuitGangWarPop.SetActive(false);
        PackageFinishedPop.SetActive(false);
        RaceFinishedPop.SetActive(false);
        ShootoutFinishedPop.SetActive(false);
        MissionsMenu.SetActive(false);
        sellCarPop.SetActive(false);
        Paused = false;
        ShowMiniMap();
    }

    public void OneMenuBack()
    {
        // From any of the three sub-shops this returns to the main shop menu, and from anything
        // else it just closes all menus. Which is read before CloseAllMenus because closing clears
        // the activeSelf values it depends on.
        int Which = 0;
        if (WeaponShopMenu.activeSelf == true)
        {
            Which = 1;
        }
        if (SoftCurrencyShopMenu.activeSelf == true)
        {
            Which = 2;
        }
        if (CarShopMenu.activeSelf == true)
        {
            Which = 3;
        }
        CloseAllMenus();
        if (Which == 1)
        {
            ShowShopMenu();
        }
        if (Which == 2)
        {
            ShowShopMenu();
        }
        if (Which == 3)
        {
            ShowShopMenu();
        }
    }

    public void ShowMissionsMenu()
    {
        // During a mission the matching quit popup opens instead of the menu. Each popup calls
        // CloseAllMenus first, so if several flags are set, only the last popup stays open.
        if (Player.instance.IsInShootout == true || Player.instance.IsInRace == true || Player.instance.IsInPackage == true)
        {
            if (Player.instance.IsInShootout == true)
            {
                instance.ShowQuitGangWarPop();
            }
            if (Player.instance.IsInRace == true)
            {
                instance.ShowQuitRaceMissionPop();
            }
            if (Player.instance.IsInPackage == true)
            {
                instance.ShowQuitPackageMissionPop();
            }
        }
        else
        {
            CloseAllMenus();
            CloseMiniMap();
            ShowMenuBackgroundScreen();
            Paused = true;
            MissionsMenu.SetActive(true);
        }
    }

    public void ShowShopMenu()
    {
        // Every menu opener uses this order: close everything, hide the minimap, show the
        // background screen and set Paused. CloseAllMenus turns the minimap back on, so
        // CloseMiniMap must come after it.
        CloseAllMenus();
        CloseMiniMap();
        ShowMenuBackgroundScreen();
        Paused = true;
        ShopMenu.SetActive(true);
    }

    public void ShowSoftCurrencyShopMenu()
    {
        CloseAllMenus();
        CloseMiniMap();
        ShowMenuBackgroundScreen();
        Paused = true;
        SoftCurrencyShopMenu.SetActive(true);
        if (Analytics.gua != null)
        {
            Analytics.gua.sendEventHit("Menus", "SoftCurrencyShop", "Open", 0);
        }
    }

    public void ShowWeaponShopMenu()
    {
        CloseAllMenus();
        CloseMiniMap();
        ShowMenuBackgroundScreen();
        Paused = true;
        WeaponShopMenu.SetActive(true);
        // Lock states are refreshed and weapon 1 is selected each time the shop opens.
        ShopManager.instance.CheckWeaponShopLocks();
        ShopManager.instance.SelectWeapon(1);

        if (Analytics.gua != null)
        {
            Analytics.gua.sendEventHit("Menus", "WeaponShop", "Open", 0);
        }
    }

    public void ShowCarShopMenu()
    {
        CloseAllMenus();
        CloseMiniMap();
        ShowMenuBackgroundScreen();
        Paused = true;
        CarShopMenu.SetActive(true);
        if (Analytics.gua != null)
        {
            Analytics.gua.sendEventHit("Menus", "CarShop", "Open", 0);
        }
    }

    public void ShowNotEnoughAmmoPop()
    {
        CloseAllMenus();
        Paused = true;
        NotEnoughAmmoPop.SetActive(true);
    }

    public void ShowNotEnoughMoneyPOP()
    {
        // Unlike most popups this one skips CloseAllMenus, so it opens over the shop that is
        // already showing. CloseNotEnoughMoneyPOP only hides it and leaves Paused as it is.
        Paused = true;
        NotEnoughMoneyPop.SetActive(true);
    }

    public void CloseNotEnoughMoneyPOP()
    {
        NotEnoughMoneyPop.SetActive(false);
    }

    public void CloseWeaponOfferPop()
    {
        Paused = false;
        // Clears ShopManager's offer flag along with the popup and Paused.
        ShopManager.instance.IsOffer = false;
        WeaponOfferPop.SetActive(false);
    }

    public void ShowFailedRaceMissionPop()
    {
        // Opened without closing other menus or setting Paused, and CloseAllMenus does not hide
        // it.
        FailedRaceMissionPop.SetActive(true);
    }

    public void ShowAskForShootoutPop()
    {
        CloseAllMenus();
        Paused = true;
        AskForShootoutPop.SetActive(true);
    }

    public void ShowQuitGangWarPop()
    {
        CloseAllMenus();
        Paused = true;
        QuitGangWarPop.SetActive(true);
    }

    public void ShowQuitPackageMissionPop()
    {
        CloseAllMenus();
        Paused = true;
        QuitPackageMissionPop.SetActive(true);
    }
    public void ShowQuitRaceMissionPop()
    {
        CloseAllMenus();
        Paused = true;
        QuitRaceMissionPop.SetActive(true);
    }

    public void ShowOwnGangPop()
    {
        CloseAllMenus();
        Paused = true;
        OwnGangPop.SetActive(true);
    }

    public void ShowStartGangWarPop()
    {
        CloseAllMenus();
        Paused = true;
        StartGangWarPop.SetActive(true);
    }

    public void ShowStartPackageMissionPop()
    {
        CloseAllMenus();
        Paused = true;
        StartPackageMissionPop.SetActive(true);
    }

    public void ShowStartRaceMissionPop()
    {
        CloseAllMenus();
        Paused = true;
        StartRaceMissionPop.SetActive(true);
    }

    public void ShowCloseGamePop()
    {
        CloseAllMenus();
        Paused = true;
        CloseGamePop.SetActive(true);
    }

    public void SellCarPop()
    {
        CloseAllMenus();
        Paused = true;
        sellCarPop.SetActive(true);
        // The price is written only when a child named Price exists. The current player object
        // must carry PlayerCar, because its CarReward is read directly.
        if (sellCarPop.transform.Find("Price") != null)
        {
            sellCarPop.transform.Find("Price").GetComponent<Text>().text = "" + CurrentPlayerGameObject.GetComponent<PlayerCar>().CarReward;
        }
    }

    public void CloseRateGamePop()
    {
        RateGamePop.SetActive(false);
    }

    public void ShowRateGamePop()
    {
        RateGamePop.SetActive(true);
    }

    public void ShowWeaponOfferPop()
    {
        CloseAllMenus();
        Paused = true;
        WeaponOfferPop.SetActive(true);
        // Offers the first locked weapon from 2 to 7 at half price next to its full price;
        // WeaponPrices[i] belongs to weapon i+2. With weapon 3 locked and WeaponPrices[1] at 1500,
        // the popup shows 1500 and 750. Integer division rounds odd prices down, so 999 shows 499.
        // If all six are unlocked, the texts and image stay unchanged. Children named PriceNew,
        // PriceOld and WeaponImage must exist.
        Text PriceNew = WeaponOfferPop.transform.Find("PriceNew").GetComponent<Text>();
        Text PriceOld = WeaponOfferPop.transform.Find("PriceOld").GetComponent<Text>();
        Image WeaponImage = WeaponOfferPop.transform.Find("WeaponImage").GetComponent<Image>();
        if (Player.instance.GetComponent<Player>().Weapon_2_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_2;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[0];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[0] / 2;
        }
        else if (Player.instance.GetComponent<Player>().Weapon_3_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_3;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[1];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[1] / 2;
        }
        else if (Player.instance.GetComponent<Player>().Weapon_4_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_4;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[2];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[2] / 2;
        }
        else if (Player.instance.GetComponent<Player>().Weapon_5_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_5;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[3];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[3] / 2;
        }
        else if (Player.instance.GetComponent<Player>().Weapon_6_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_6;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[4];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[4] / 2;
        }
        else if (Player.instance.GetComponent<Player>().Weapon_7_Unlocked == false)
        {
            WeaponImage.sprite = WeaponOfferPop.GetComponent<WeaponOffer>().Weapon_7;
            PriceOld.text = "" + ShopManager.instance.WeaponPrices[5];
            PriceNew.text = "" + ShopManager.instance.WeaponPrices[5] / 2;
        }
    }

    public void ShowShootoutFinishedPop()
    {
        CloseAllMenus();
        Paused = true;
        ShootoutFinishedPop.SetActive(true);
        // The finish popups and the death popup each also start the ad sequence, which runs its
        // loading and black screens alongside the popup.
        StartCoroutine(ShowAdvertisement());
    }

    public void ShowPackageFinishedPop()
    {
        CloseAllMenus();
        Paused = true;
        PackageFinishedPop.SetActive(true);
        StartCoroutine(ShowAdvertisement());
    }

    public void ShowRaceFinishedPop()
    {
        CloseAllMenus();
        Paused = true;
        RaceFinishedPop.SetActive(true);
        StartCoroutine(ShowAdvertisement());
    }

    public void ShowPlayerDiedPop()
    {
        CloseAllMenus();
        Paused = true;
        PlayerDiedPop.SetActive(true);
        StartCoroutine(ShowAdvertisement());
    }

    public void CloseGame()
    {
        Application.Quit();
    }

    public void RateGameNow()//when pressing rate game button...
    {
        if (Analytics.gua != null)
        {
            Analytics.gua.sendEventHit("Events", "AskForRating", "Pressed Yes", 0);
        }
        PlayerPrefs.SetInt("AskForRating", 1);
        Application.OpenURL("market://details?id=" + BundleIndentifier);
    }

    //MiniMap//

    public void ShowMiniMap()
    {
        // The minimap comes back only when none of the four shop menus is open.
        if (ShopMenu.activeSelf == false)
        {
            if (SoftCurrencyShopMenu.activeSelf == false)
            {
                if (CarShopMenu.activeSelf == false)
                {
                    if (WeaponShopMenu.activeSelf == false)
                    {
                        MiniMap.SetActive(true);
                    }
                }
            }
        }
    }

    public void CloseMiniMap()
    {
        MiniMap.SetActive(false);
    }

    //Loading screen

    public void ShowLoadingScreen()
    {
        LoadingScreen.SetActive(true);
        LoadingScreenTXT.SetActive(true);
    }

    public void ShowBlackScreen()
    {
        LoadingScreenBlack.SetActive(true);
    }

    public void CloseLoadingScreen()
    {
        LoadingScreen.SetActive(false);
    }

    public void CloseBlackScreen()
    {
        LoadingScreenBlack.SetActive(false);
    }

    public void ShowAlphaScreen()
    {
        AlphaScreen.SetActive(true);
    }

    public void CloseAlphaScreen()
    {
        AlphaScreen.SetActive(false);
    }

    /// BackGround Screen

    public void ShowMenuBackgroundScreen()
    {
        MenuBackgroundScreen.SetActive(true);
        // PlayerPrefs.GetInt returns 0 for a missing key, so ads stay on unless DisableAds was
        // saved as 1. The banner is hidden while a menu background is up and comes back when it
        // closes.
        if (PlayerPrefs.GetInt("DisableAds") != 1)
        {
            HideBanner();
        }
    }

    public void CloseMenuBackgroundScreen()
    {
        MenuBackgroundScreen.SetActive(false);
        if (PlayerPrefs.GetInt("DisableAds") != 1)
        {
            ShowBanner();
        }
    }

    public void ShowAdsThroughOnClick()
    {
        StartCoroutine(ShowAdvertisement());
    }

    public IEnumerator ShowAdvertisement()
    {
        // Shows the loading screen for 1.5 s, then the black screen, and requests an ad unless
        // DisableAds is 1. After another 1.5 s it closes both screens and brings the minimap back.
        CloseMiniMap();
        ShowLoadingScreen();
        yield return new WaitForSeconds(1.5f);

        ShowBlackScreen();
        // The waits stay outside the try block, because C# does not allow yield return inside a
        // try that has a catch. Any exception from the request is swallowed, so a failed request
        // does not stop the screens from closing.
        try {
            if (PlayerPrefs.GetInt("DisableAds") != 1)
            {
                AdsHandler.Instance.LoadAd();
            }
        } catch {
            
        }
        yield return new WaitForSeconds(1.5f);
        CloseLoadingScreen();
        CloseBlackScreen();
        // The minimap stays hidden if a shop menu is open by this point.
        ShowMiniMap();

    }
}
