/*
 * Runs the on-foot player character. It switches which touch control panels are shown and passes
 * control back and forth between the character and a car. It also spawns weapons and ammo at the
 * character and starts, quits and finishes gang-war, package and race missions. Entering a car
 * gives the minimap target, the car camera and MainManager's CurrentPlayerGameObject to that car
 * and deactivates this object; ExitCar gives them back and places the character beside the car.
 * Cars taken from traffic are rebuilt from a Resources prefab and kept in MainManager's capped
 * PlayerCars list. The start methods set IsInShootout, IsInPackage and IsInRace, the quit methods
 * clear them, and coroutines pay the rewards after a mission ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run; ReviveRetreat
    /// reads the mission flags through it.
    /// </summary>
    public static Player instance;
    public bl_MiniMap MMap;
    /// <summary>
    /// PlayerCarType and PlayerCarSkin pick the prefab that SpawnPlayerCar loads: Cars/Car_{type},
    /// or Cars/Car_{type}_{skin} when the skin is above zero. For example, type 3 with skin 0 loads
    /// Cars/Car_3, and with skin 2 it loads Cars/Car_3_2.
    /// </summary>
    public int PlayerCarType = 1;
    public int PlayerCarSkin = 0;
    /// <summary>
    /// Revives, mission starts and quits all set this to 100. A finished gang war pays 100 plus
    /// this value.
    /// </summary>
    public int Health = 1;
    public int Armor;
    /// <summary>
    /// True between EnterCar and ExitCar. EnterClosestCar reads it to decide whether the car button
    /// enters a car or leaves one.
    /// </summary>
    public bool IsDriving = false;

    /// <summary>
    /// Each start method checks only its own flag: while that flag is set, the method shows the
    /// matching quit popup instead of starting again.
    /// </summary>
    public bool IsInShootout = false;
    public bool IsInPackage = false;
    public bool IsInRace = false;

    /// <summary>
    /// The character's own car. EnterClosestCar enters it directly when it is within 3 units, and
    /// SpawnPlayerCar replaces it with a new instance.
    /// </summary>
    public GameObject PlayerCar;
    public RCCCarCamera RCCcam;
    public GameObject TPCcam;
    public GameObject CombatControls;
    public GameObject WalkingControls;
    public GameObject DrivingControls;
    public GameObject AimingControls;
    public GameObject EnterExitCarButton;
    public GameObject StartMissionButton;
    public GameObject TutorialControls_1;
    public GameObject TutorialControls_2;
    public GameObject JumpControl;
    /// <summary>
    /// Set by EnterCar, SpawnPlayerCar and SpawnDrivableCar, so right after a spawn it already
    /// points at the new car even though that car has not been entered.
    /// </summary>
    GameObject DrivableCar;
    //for driving T.T.E.M. Controls;
    public RCCUIController SteerLeft;
    /// <summary>
    /// SteerLeft, SteerRight, Gas and Brake are wired into each car built by SpawnPlayerCar or
    /// SpawnDrivableCar, so the same on-screen pedals and arrows drive whichever car is current.
    /// </summary>
    public RCCUIController SteerRight;
    public RCCUIController Gas;
    public RCCUIController Brake;
    //for driving T.T.E.M. Controls;
    public GameObject[] Enemies;
    /// <summary>
    /// CurrentHood is 1-based. CheckCurrentHood sets it, and it is used both as
    /// HoodAreas[CurrentHood - 1] and in the object name Hood_{n}. A value of 1 or less makes
    /// StartMission_Shootout show ShowOwnGangPop instead of starting.
    /// </summary>
    [HideInInspector]
    public int CurrentHood = 1;
    /// <summary>
    /// AiToKill is set at gang-war start to the number of AiCombat children in the target hood,
    /// shown in GangstersLeftText, and zeroed on quit.
    /// </summary>
    [HideInInspector]
    public int AiToKill;
    /// <summary>
    /// Filled once in Start with every AiCombat present in the scene at that moment.
    /// </summary>
    AiCombat[] EnemyList;
    [HideInInspector]
    public int AiKilledInSameHoodAmount;
    [HideInInspector]
    public int AiKilledInSameHoodDistrict;

    /// <summary>
    /// Read by AddAllOwnedWeapons; flag N belongs with the field Weapon_N.
    /// </summary>
    public bool Weapon_2_Unlocked;
    public bool Weapon_3_Unlocked;
    public bool Weapon_4_Unlocked;
    public bool Weapon_5_Unlocked;
    public bool Weapon_6_Unlocked;
    public bool Weapon_7_Unlocked;
    public bool Weapon_8_Unlocked;
    public bool Weapon_9_Unlocked;
    public bool Weapon_10_Unlocked;
    public bool Weapon_11_Unlocked;
    public bool Weapon_12_Unlocked;

    /// <summary>
    /// SpawnWeapon looks these fields up by name through reflection, so they must stay public and
    /// be named exactly Weapon_{number}.
    /// </summary>
    public GameObject Weapon_1;
    public GameObject Weapon_2;
    public GameObject Weapon_3;
    public GameObject Weapon_4;
    public GameObject Weapon_5;
    public GameObject Weapon_6;
    public GameObject Weapon_7;
    public GameObject Weapon_8;
    public GameObject Weapon_9;
    public GameObject Weapon_10;
    /// <summary>
    /// Prefab used by SpawnAmmoBox. It needs an AmmoBox component with at least three magzInBox
    /// slots.
    /// </summary>
    public GameObject AmmoBox;

    void Start() {
        EnemyList = FindObjectsOfType<AiCombat>();
        instance = this;
        // Mode 1 together with Mode2 3 shows the walking controls, the car button and the combat
        // controls.
        SetControls(1, 3);
    }
    /// <summary>
    /// Weapons 2 to 10 are checked here; the unlock flags for 11 and 12 have no weapon field.
    /// </summary>
    public void AddAllOwnedWeapons() {
        // Each unlocked weapon spawns a new copy at the character's position, so calling this
        // twice spawns duplicates.
        if (Weapon_2_Unlocked) {
            SpawnWeapon(2);
        } if (Weapon_3_Unlocked) {
            SpawnWeapon(3);
        } if (Weapon_4_Unlocked) {
            SpawnWeapon(4);
        } if (Weapon_5_Unlocked) {
            SpawnWeapon(5);
        } if (Weapon_6_Unlocked) {
            SpawnWeapon(6);
        } if (Weapon_7_Unlocked) {
            SpawnWeapon(7);
        } if (Weapon_8_Unlocked) {
            SpawnWeapon(8);
        } if (Weapon_9_Unlocked) {
            SpawnWeapon(9);
        } if (Weapon_10_Unlocked) {
            SpawnWeapon(10);
        }
    }

    /// <summary>
    /// Places a new ammo box at the character and overwrites its first three magazine counts with
    /// 200. If magzInBox holds fewer than three entries, the indexing below throws.
    /// </summary>
    public void SpawnAmmoBox() {
        Debug.Log("Spawning: AmmoBox Full Ammo");
        GameObject InstObj = (GameObject)Instantiate(AmmoBox);
        InstObj.transform.position = transform.position;
        InstObj.GetComponent<AmmoBox>().magzInBox[0] = 200;
        InstObj.GetComponent<AmmoBox>().magzInBox[1] = 200;
        InstObj.GetComponent<AmmoBox>().magzInBox[2] = 200;
    }

    public void SpawnWeapon(int Type) {
        Debug.Log("Spawning: Weapon_" + Type);
        // Builds the field name from Type, so Type 4 reads Weapon_4. If no public field has that
        // name, GetField returns null and the GetValue call throws.
        GameObject InstObj = (GameObject)Instantiate((GameObject)this.GetType().GetField("Weapon_" + Type).GetValue(this));
        InstObj.transform.position = transform.position;
        // Activated here because Instantiate copies the active state of the referenced object,
        // which may be inactive in the scene.
        InstObj.SetActive(true);
    }
    /// <summary>
    /// First hides all four control groups, then shows the union picked by the two mode codes: 1 is
    /// walking plus the car button, 2 is driving plus the car button, 3 is combat. Argument order
    /// does not matter, so (1, 3) and (3, 1) give the same result, and a code outside 1–3 adds
    /// nothing.
    /// </summary>
    public void SetControls(int Mode, int Mode2 = 0) {
        WalkingControls.SetActive(false);
        DrivingControls.SetActive(false);
        CombatControls.SetActive(false);
        EnterExitCarButton.SetActive(false);
        if (Mode == 1 || Mode2 == 1) {
            WalkingControls.SetActive(true);
            EnterExitCarButton.SetActive(true);
        }
        if (Mode == 2 || Mode2 == 2) {
            DrivingControls.SetActive(true);
            EnterExitCarButton.SetActive(true);
        }
        if (Mode == 3 || Mode2 == 3) {
            CombatControls.SetActive(true);
        }
    }
    /// <summary>
    /// Swaps the aiming and jump controls based on whether AimingControls is active now, so the two
    /// always end in opposite states.
    /// </summary>
    public void ShowAimControls() {
        if (AimingControls.activeSelf) {
            AimingControls.SetActive(false);
            JumpControl.SetActive(true);
        } else {
            AimingControls.SetActive(true);
            JumpControl.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while SetupAndUserInput reports aiming. On foot, it tries three cars in order:
    /// the player's own car within 3 units, then the nearest owned car within 3 units, then the
    /// nearest traffic car within 3 units. While driving, the same button leaves the car instead.
    /// </summary>
    public void EnterClosestCar() {
        if (!GetComponent<SetupAndUserInput>().Aiming) {
            if (!IsDriving) {
                Debug.Log("Finding Car...");
                GameObject ClosestCar = null;
                if (Vector3.Distance(PlayerCar.transform.position, transform.position) <= 3) { //Player Car Spawn car
                    Debug.Log("PlayerStartcar");
                    EnterCar(PlayerCar);
                } else {
                    // Passing null first sends GetClosestObject into its list branch, which skips
                    // the null, active and AiManager checks.
                    ClosestCar = GetClosestObject(null, MainManager.instance.PlayerCars); //Players Owned cars
                    if (ClosestCar != null) {
                        Debug.Log("Playercar");
                        EnterCar(ClosestCar);
                    } else {
                        // TrafficCars is an array, so the array branch runs; it skips null and
                        // inactive entries and ones whose HealthOrVehicleArmor is zero or below.
                        ClosestCar = GetClosestObject(MainManager.instance.TrafficCars); //Ai Traffic Cars
                        if (ClosestCar != null) {
                            Debug.Log("ai car");
                            // The traffic car itself is never entered. SpawnDrivableCar builds a
                            // drivable copy in DrivableCar and disables or destroys the AI car.
                            SpawnDrivableCar(ClosestCar.GetComponent<AiManager>());
                            EnterCar(DrivableCar);
                        }
                    }
                }
            } else {
                ExitCar();
            }
        }
    }

    /// <summary>
    /// Works on DrivableCar, the car last entered.
    /// </summary>
    public void ExitCar() { //OnlyDrivableCars
        // Reverses EnterCar: the minimap, the camera and the current-player role go back to this
        // character, and the car's controller is switched off.
        MMap.m_Target = this.gameObject;
        DrivableCar.GetComponent<RCCCarControllerV2>().enabled = false;
        TPCcam.SetActive(true);
        RCCcam.gameObject.SetActive(false);
        // Turns the character object back on after EnterCar deactivated it.
        this.gameObject.SetActive(true);
        MainManager.instance.CurrentPlayerGameObject = this.gameObject;
        IsDriving = false;
        // The character is moved onto the car and given the car's heading. It is then shifted 2
        // units to its left and 0.597 units down in that local frame, and finally turned 90
        // degrees from the car's heading.
        transform.position = DrivableCar.transform.position;
        transform.rotation = Quaternion.Euler(0, DrivableCar.transform.eulerAngles.y, 0);
        transform.Translate(Vector3.left * 2);
        transform.Translate(Vector3.up * -0.597f);
        transform.rotation = Quaternion.Euler(0, DrivableCar.transform.eulerAngles.y + 90, 0);
        // Restores the walking and combat controls, the same set Start shows.
        SetControls(1, 3);
	}

    /// <summary>
    /// Car must carry a Rigidbody and an RCCCarControllerV2. The controller is enabled only while
    /// the car is being driven.
    /// </summary>
    public void EnterCar(GameObject Car) {
        DrivableCar = Car;
        MMap.m_Target = Car;
        RCCcam.playerCar = Car.GetComponent<Transform>();
        RCCcam.playerRigid = Car.GetComponent<Rigidbody>();
        Car.GetComponent<RCCCarControllerV2>().enabled = true;
        TPCcam.SetActive(false);
        RCCcam.gameObject.SetActive(true);
        // Deactivating the character also stops OnTriggerEnter, so money pickups stop until
        // ExitCar.
        gameObject.SetActive(false);
        MainManager.instance.CurrentPlayerGameObject = Car;
        IsDriving = true;
        // Shows only the driving controls, because a Mode2 of 0 adds nothing.
        SetControls(2, 0);
    }

    /// <summary>
    /// Loads a new player car and makes it the PlayerCar. On a first spawn the car goes to
    /// MainManager's PlayerCarSpawn. On later spawns it takes the old car's position and rotation,
    /// and the old car is hidden and then destroyed.
    /// </summary>
    public void SpawnPlayerCar(bool FirstSpawn = false) { //CantBecameDrivableCars
        Debug.Log(PlayerCarType + "_" + PlayerCarSkin);
        if (PlayerCarSkin > 0) {
            DrivableCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + PlayerCarType
            + "_" + PlayerCarSkin, typeof(GameObject)));
        } else {
            DrivableCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + PlayerCarType, typeof(GameObject)));
        }
        if (!FirstSpawn) {
            // Hidden at once because the Destroy call below only takes effect at the end of the
            // frame.
            PlayerCar.SetActive(false);
            DrivableCar.transform.position = PlayerCar.transform.position;
            DrivableCar.transform.eulerAngles = PlayerCar.transform.eulerAngles;
        } else {
            DrivableCar.transform.position = MainManager.instance.PlayerCarSpawn.transform.position;
            DrivableCar.transform.eulerAngles = MainManager.instance.PlayerCarSpawn.transform.eulerAngles;
        }
        // Height is forced to 0.5 while x and z are kept, so a spawn point at (10, 3, 20) gives
        // (10, 0.5, 20).
        DrivableCar.transform.position = new Vector3(DrivableCar.transform.position.x, 0.5f, DrivableCar.transform.position.z);
        //for driving T.T.E.M. Controls;
        RCCCarControllerV2 RT = DrivableCar.GetComponent<RCCCarControllerV2>();
        // Connects the on-screen controls; the controller is then disabled and stays off until
        // EnterCar turns it on.
        RT.gasPedalUI = Gas;
        RT.brakePedalUI = Brake;
        RT.leftArrowUI = SteerLeft;
        RT.rightArrowUI = SteerRight;
        //for driving T.T.E.M. Controls;
        RT.enabled = false;
        DrivableCar.SetActive(true);
        if (!FirstSpawn) {
            Destroy(PlayerCar);
        }
        // From here PlayerCar refers to the new instance, so EnterClosestCar's 3-unit check
        // measures against it.
        PlayerCar = DrivableCar;
    }

    /// <summary>
    /// Replaces an AI traffic car with a drivable copy that uses the same CarType and CarSkin
    /// prefab, at the same position and rotation with height set to 0.5. The copy is registered as
    /// a player car, and the AI car is taken out of play.
    /// </summary>
    public void SpawnDrivableCar(AiManager AiCar) { //CanBecameDrivableCars
        //Getting Car
        if (AiCar.CarSkin > 0) {
            DrivableCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + AiCar.CarType
            + "_" + AiCar.CarSkin, typeof(GameObject)));
        } else {
            DrivableCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + AiCar.CarType, typeof(GameObject)));
        }
        DrivableCar.transform.position = AiCar.GetComponent<Transform>().position;
        DrivableCar.transform.eulerAngles = AiCar.GetComponent<Transform>().eulerAngles;
        //Setting up position
        DrivableCar.transform.position = new Vector3(DrivableCar.transform.position.x, 0.5f, DrivableCar.transform.position.z);

        // If the AI car's rider had fallen, the copy records that and hides its own BikeGuy, so
        // the rider does not show up again. The prefab needs a PlayerCar component for this.
        if (AiCar.BikeGuyFell) {
            DrivableCar.GetComponent<PlayerCar>().BikeGuyFell = AiCar.BikeGuyFell;
            DrivableCar.GetComponent<PlayerCar>().BikeGuy.SetActive(false);
        }
        // Links the AI car to the copy that replaced it.
        AiCar.ReplacedCar = DrivableCar;
        MainManager.instance.PlayerCars.Add(DrivableCar);
        //for driving T.T.E.M. Controls;
        RCCCarControllerV2 RT = DrivableCar.GetComponent<RCCCarControllerV2>();
        RT.gasPedalUI = Gas;
        RT.brakePedalUI = Brake;
        RT.leftArrowUI = SteerLeft;
        RT.rightArrowUI = SteerRight;
        //for driving T.T.E.M. Controls;
        RT.enabled = false;
        // Keeps at most the two newest cars. After the add, a count of 3 destroys and removes the
        // oldest entry, so [A, B] plus C becomes [B, C].
        if (MainManager.instance.PlayerCars.Count >= 3) {
            Destroy(MainManager.instance.PlayerCars[0]);
            MainManager.instance.PlayerCars.RemoveAt(0);
        }
        AiCar.DisableAiSwitch(false);
        AiCar.CrashedOrStopped = true;
        // A moving AI car is only deactivated, while a parked or idle one is destroyed.
        if (!AiCar.ParkedOrIdle) {
            AiCar.gameObject.SetActive(false);
        } else {
            Destroy(AiCar.gameObject);
        }
        AiCar.enabled = false;
        DrivableCar.SetActive(true);
    }
    /// <summary>
    /// Costs 100 soft currency. With enough money, the death popup closes, Health goes to 100 and
    /// the game unpauses; without it, only the not-enough-money popup is shown. A balance of
    /// exactly 100 is enough, 99 is not.
    /// </summary>
    public void ReviveCharacter() {
        if (MainManager.instance.SoftCurrency >= 100) {
            MainManager.instance.PlayerDiedPop.SetActive(false);
            Health = 100;
            MainManager.instance.AddSoftCurrency(-100);
            MainManager.instance.Paused = false;
            if (Analytics.gua != null) { Analytics.gua.sendEventHit("Events", "Player", "Revived", 0); }
        } else {
            MainManager.instance.ShowNotEnoughMoneyPOP();
        }
    }
    /// <summary>
    /// Each check is independent: every set flag opens its own quit popup, and nothing opens when
    /// no mission is running.
    /// </summary>
    public void ReviveRetreat() {
        if (instance.IsInShootout) {
            MainManager.instance.ShowQuitGangWarPop();
        } if (instance.IsInRace) {
            MainManager.instance.ShowQuitRaceMissionPop();
        } if (instance.IsInPackage) {
            MainManager.instance.ShowQuitPackageMissionPop();
        }
    }
    /// <summary>
    /// Closes all menus, then asks SetupAndUserInput to switch weapon, passing null.
    /// </summary>
    public void SwitchWeaponNow() {
        MainManager.instance.CloseAllMenus();
        GetComponent<SetupAndUserInput>().SwitchWeapon(null);
    }
    /// <summary>
    /// Sends the failure event for the current hood, then runs the same cleanup as a voluntary
    /// quit.
    /// </summary>
    public void FailedMissionShootout() {
        if (Analytics.gua != null) { Analytics.gua.sendEventHit("Gang War", "Hood: " + CurrentHood, "Failed", 0); }
        QuitMission_Shootout();
    }
    /// <summary>
    /// Ends a gang war. It turns off the tutorial and its controls, clears the hood target and the
    /// kill count, and restores the car button and full health. It also resets the mission button
    /// and texts, offers a weapon unless the shop is open, and shows every hood area again.
    /// </summary>
    public void QuitMission_Shootout() {
        MainManager.instance.Tutorial = false;
        TutorialControls_1.SetActive(false);
        TutorialControls_2.SetActive(false);
        // Finds the hood by the name Hood_{CurrentHood}, so CurrentHood must still be the hood the
        // war started in. GameObject.Find only returns active objects.
        HoodControl HoodGO = GameObject.Find("Hood_" + CurrentHood).GetComponent<HoodControl>();
        AiToKill = 0;
        HoodGO.RemoveHoodAsTarget();
        EnterExitCarButton.SetActive(true);
        Health = 100;
        MainManager.instance.Paused = false;
        MainManager.instance.UpdatePlayerInfo();
        MainManager.instance.PlayerDiedPop.SetActive(false);
        StartMissionButton.GetComponent<Image>().color = Color.white;
        MainManager.instance.StartMissionText.text = "Choose Mission";
        MainManager.instance.GangstersLeftText.text = string.Empty;
        if (!MainManager.instance.WeaponShopMenu.activeSelf) {
            MainManager.instance.ShowWeaponOfferPop();
        }
        // Shows again the hood areas that StartMission_Shootout hid.
        for (int i = 0; i < MainManager.instance.HoodAreas.Length; i++) {
            MainManager.instance.HoodAreas[i].SetActive(true);
        }
        IsInShootout = false;
    }

    /// <summary>
    /// Picks the nearest distance marker that belongs to a hood, measured from the
    /// third-person camera. The hood number is then read from the first AiCombat child of that
    /// marker's parent. CurrentHood stays the same if nothing matches.
    /// </summary>
    public void CheckCurrentHood() {
        GameObject ClosestDistanceObject = null;
        // Starting at infinity means the first hood marker always wins the first comparison.
        float ClosestDistance = Mathf.Infinity;
        foreach (GameObject HAD in MainManager.instance.HoodAreasDistanceGOs) { //Get all Distance game objects
            if (HAD.transform.parent.GetComponent<HoodControl>() != null) { //if its a hood
                float ObjectDistance = Vector3.Distance(HAD.transform.position, TPCcam.transform.position);//distance between player and object
                if (ObjectDistance < ClosestDistance) {
                    ClosestDistanceObject = HAD;
                    ClosestDistance = ObjectDistance;
                }
            }
        }
        // Null only when no marker belongs to a hood, for example when the list is empty.
        if (ClosestDistanceObject != null) {
            foreach (Transform Child in ClosestDistanceObject.transform.parent) {
                if(Child.GetComponent<AiCombat>() != null) {
                    CurrentHood = Child.GetComponent<AiCombat>().HoodArea;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets health, pause and the mission UI the same way QuitMission_Race does, then clears
    /// IsInPackage and tells PackagePlaces to end its round early.
    /// </summary>
    public void QuitMission_Package() {
        Health = 100;
        MainManager.instance.Paused = false;
        MainManager.instance.UpdatePlayerInfo();
        MainManager.instance.PlayerDiedPop.SetActive(false);
        MainManager.instance.FailedRaceMissionPop.SetActive(false);
        StartMissionButton.GetComponent<Image>().color = Color.white;
        MainManager.instance.StartMissionText.text = "Choose Mission";
        MainManager.instance.GangstersLeftText.text = string.Empty;
        if (!MainManager.instance.WeaponShopMenu.activeSelf) {
            MainManager.instance.ShowWeaponOfferPop();
        }
        IsInPackage = false;
        // Needs an active object named PackagePlaces that carries a PackageEvent.
        GameObject.Find("PackagePlaces").GetComponent<PackageEvent>().EarlyQuit();
    }
    /// <summary>
    /// Same steps as QuitMission_Package; only the flag cleared and the RaceCheckpoints object
    /// differ.
    /// </summary>
    public void QuitMission_Race() {
        Health = 100;
        MainManager.instance.Paused = false;
        MainManager.instance.UpdatePlayerInfo();
        MainManager.instance.PlayerDiedPop.SetActive(false);
        MainManager.instance.FailedRaceMissionPop.SetActive(false);
        StartMissionButton.GetComponent<Image>().color = Color.white;
        MainManager.instance.StartMissionText.text = "Choose Mission";
        MainManager.instance.GangstersLeftText.text = string.Empty;
        if (!MainManager.instance.WeaponShopMenu.activeSelf) {
            MainManager.instance.ShowWeaponOfferPop();
        }
        IsInRace = false;
        GameObject.Find("RaceCheckpoints").GetComponent<RaceEvent>().EarlyQuit();
    }
    /// <summary>
    /// Starts only when no package mission is running. It shows the ad and the start popup, sets
    /// the flag, starts the round and closes the minimap; calling it again while the mission runs
    /// offers to quit instead.
    /// </summary>
    public void StartMission_Package() {
        if (!IsInPackage) {
            // The coroutine belongs to MainManager, so it runs whether or not this character
            // object is active.
            MainManager.instance.StartCoroutine(MainManager.instance.ShowAdvertisement());
            MainManager.instance.ShowStartPackageMissionPop();
            IsInPackage = true;
            GameObject.Find("PackagePlaces").GetComponent<PackageEvent>().StartPackageRound();
            if (Analytics.gua != null) { Analytics.gua.sendEventHit("Missions", "Package Mission", "Start", 0); }
            MainManager.instance.CloseMiniMap();
        } else {
            MainManager.instance.ShowQuitPackageMissionPop();
        }
    }
    /// <summary>
    /// Same sequence as StartMission_Package, using IsInRace and the RaceCheckpoints object.
    /// </summary>
    public void StartMission_Race() {
        if (!IsInRace) {
            MainManager.instance.StartCoroutine(MainManager.instance.ShowAdvertisement());
            MainManager.instance.ShowStartRaceMissionPop();
            IsInRace = true;
            GameObject.Find("RaceCheckpoints").GetComponent<RaceEvent>().StartRaceEvent();
            if (Analytics.gua != null) { Analytics.gua.sendEventHit("Missions", "Race Mission", "Start", 0); }
            MainManager.instance.CloseMiniMap();
        } else {
            MainManager.instance.ShowQuitRaceMissionPop();
        }
    }
    /// <summary>
    /// Starts a gang war in the hood nearest the camera. A CurrentHood of 1 or less is refused.
    /// Otherwise it counts the hood's enemies, hides every other hood area, then revives and
    /// targets the hood. It also takes the player out of any car, teleports them if they are more
    /// than 75 units away, and locks the car button.
    /// </summary>
    public void StartMission_Shootout() {
        if (!IsInShootout) {
            CheckCurrentHood();
            if (CurrentHood > 1) {
                MainManager.instance.StartCoroutine(MainManager.instance.ShowAdvertisement());
                // HoodAreas is 0-based while CurrentHood is 1-based, so hood 3 is HoodAreas[2].
                HoodControl HoodGO = MainManager.instance.HoodAreas[CurrentHood - 1].GetComponent<HoodControl>();
                AiToKill = 0;
                // Counts only direct children that have an AiCombat component; a hood with 6 such
                // children and 2 others gives AiToKill 6.
                foreach (Transform Child in HoodGO.transform) {
                    if (Child.GetComponent<AiCombat>() != null) {
                        AiToKill++;
                    }
                }
                MainManager.instance.GangstersLeftText.text = "Gangsters left: " + AiToKill;
                for (int i = 0; i < MainManager.instance.HoodAreas.Length; i++) {
                    if (CurrentHood - 1 != i) {
                        MainManager.instance.HoodAreas[i].SetActive(false);
                    } else {
                        MainManager.instance.HoodAreas[i].SetActive(true);
                    }
                }
                HoodGO.ReviveHood();
                HoodGO.SetHoodAsTarget();
                // Leaving the car first makes CurrentPlayerGameObject the character again before
                // the distance check below.
                if (IsDriving) {
                    ExitCar();
                }
                // Indexes the distance markers by hood number, so their order must match
                // HoodAreas.
                if (Vector3.Distance(MainManager.instance.CurrentPlayerGameObject.transform.position, MainManager.instance.HoodAreasDistanceGOs[CurrentHood - 1].transform.position) > 75) { //if player is too far
                    Debug.Log("Player distance to hood:" + CurrentHood + " is greater than 75: " + "Teleporting player.");
                    // Moves only x and z and keeps the height: a character at (0, 1, 0) with a
                    // marker at (100, 5, 40) ends up at (100, 1, 40).
                    transform.position = new Vector3(MainManager.instance.HoodAreasDistanceGOs[CurrentHood - 1].transform.position.x, transform.position.y, MainManager.instance.HoodAreasDistanceGOs[CurrentHood - 1].transform.position.z);
                }
                EnterExitCarButton.SetActive(false);
                GetComponent<SetupAndUserInput>().Locking = null;
                Health = 100;
                MainManager.instance.UpdatePlayerInfo();
                // A grey button with the text "Quit gang war" marks a running war;
                // QuitMission_Shootout restores the white button and "Choose Mission".
                StartMissionButton.GetComponent<Image>().color = Color.grey;
                MainManager.instance.CloseAllMenus();
                IsInShootout = true;
                MainManager.instance.ShowStartGangWarPop();
                MainManager.instance.StartMissionText.text = "Quit gang war";
                if (Analytics.gua != null) { Analytics.gua.sendEventHit("Gang War", "Hood: " + CurrentHood, "Start", 0); }
                MainManager.instance.CloseMiniMap();
            } else {
                MainManager.instance.ShowOwnGangPop();
            }
        } else {
            MainManager.instance.ShowQuitGangWarPop();
        }
    }

    public void FinishMission_Shootout() {
        // The coroutine runs on this object, so the character must be active when this is called.
        StartCoroutine(FinishGangWarMissionCoroutine());
    }
    public void FinishMission_Package() {
        StartCoroutine(FinishPackageMissionCoroutine());
    }
    public void FinishMission_Race() {
        // A race ends in a car, so the character leaves it first. That also reactivates this
        // object, which StartCoroutine needs.
        ExitCar();
        StartCoroutine(FinishRaceMissionCoroutine());
    }
    /// <summary>
    /// Pays 100 plus the current Health (Health 60 pays 160). After 1 second it shows the finished
    /// popup, and 3 seconds later it hands the hood over with ChangeHoodControl(1) and revives it.
    /// </summary>
    IEnumerator FinishGangWarMissionCoroutine() {
        GetComponent<PlayerAtts>().hud.ChangeInfoText("Mission finished! Reward: " + (100 + Health), 2.0f);
        MainManager.instance.AddSoftCurrency(100 + Health);
        MainManager.instance.SM.PlayEarnedMoney();
        yield return new WaitForSeconds(1);
        MainManager.instance.ShowShootoutFinishedPop();
        yield return new WaitForSeconds(3);
        // Looked up by name after the waits, using whatever CurrentHood holds at that point.
        HoodControl HoodGO = GameObject.Find("Hood_" + CurrentHood).GetComponent<HoodControl>();
        HoodGO.ChangeHoodControl(1);
        HoodGO.ReviveHood();
        if (Analytics.gua != null) { Analytics.gua.sendEventHit("Gang War", "Hood: " + CurrentHood, "Finished", 0); }
    }
    /// <summary>
    /// Pays 100 plus Health and plays the money sound, shows the finished popup after 1 second, and
    /// sends the analytics hit 3 seconds later.
    /// </summary>
    IEnumerator FinishPackageMissionCoroutine() {
        GetComponent<PlayerAtts>().hud.ChangeInfoText("Mission finished! Reward: " + (100), 2.0f);
        MainManager.instance.AddSoftCurrency(100 + Health);
        MainManager.instance.SM.PlayEarnedMoney();
        yield return new WaitForSeconds(1);
        MainManager.instance.ShowPackageFinishedPop();
        yield return new WaitForSeconds(3);
        if (Analytics.gua != null) { Analytics.gua.sendEventHit("Missions", "Package Mission", "Finished", 0); }
    }
    /// <summary>
    /// Same timing and payout as the package coroutine, with the race popup and event.
    /// </summary>
    IEnumerator FinishRaceMissionCoroutine() {
        GetComponent<PlayerAtts>().hud.ChangeInfoText("Mission finished! Reward: " + (100), 2.0f);
        MainManager.instance.AddSoftCurrency(100 + Health);
        MainManager.instance.SM.PlayEarnedMoney();
        yield return new WaitForSeconds(1);
        MainManager.instance.ShowRaceFinishedPop();
        yield return new WaitForSeconds(3);
        if (Analytics.gua != null) { Analytics.gua.sendEventHit("Missions", "Race Mission", "Finished", 0); }
    }
    /// <summary>
    /// Returns the nearest object strictly closer than 3 units, or null if there is none. If
    /// ObjectsArray is given, ObjectsList is never read. Array entries must be non-null and active,
    /// and entries with an AiManager also need HealthOrVehicleArmor above zero; list entries get no
    /// such checks.
    /// </summary>
    GameObject GetClosestObject(GameObject[] ObjectsArray = null, List<GameObject> ObjectsList = null) {
        float ClosestDistance = Mathf.Infinity;
        GameObject ClosestObject = null;
        if (ObjectsArray != null) {
            foreach (GameObject Object in ObjectsArray) {
                if (Object != null) {
                    if (Object.activeSelf) {
                        // The player point takes the object's own height, so only horizontal
                        // distance counts. A player at (0, 0, 0) and a car at (2, 1.5, 2) compare
                        // against (0, 1.5, 0), about 2.83 apart, which is in range.
                        float ObjectDistance = Vector3.Distance(Object.transform.position, new Vector3(transform.position.x, Object.transform.position.y, transform.position.z));//distance between player and object
                        if (Object.GetComponent<AiManager>() != null) {
                            if (Object.GetComponent<AiManager>().HealthOrVehicleArmor > 0) {
                                // The strict < means an object exactly 3 units away is out of
                                // range, and on a tie the earlier entry is kept.
                                if (ObjectDistance < 3 && ObjectDistance < ClosestDistance) {
                                    ClosestObject = Object;
                                    ClosestDistance = ObjectDistance;
                                }
                            }
                        } else {
                            if (ObjectDistance < 3 && ObjectDistance < ClosestDistance) {
                                ClosestObject = Object;
                                ClosestDistance = ObjectDistance;
                            }
                        }
                    }
                }
            }
        } else if (ObjectsList != null) {
            foreach (GameObject Object in ObjectsList) {
                float ObjectDistance = Vector3.Distance(Object.transform.position, new Vector3(transform.position.x, Object.transform.position.y, transform.position.z));//distance between player and object
                if (ObjectDistance < 3 && ObjectDistance < ClosestDistance) {
                    ClosestObject = Object;
                    ClosestDistance = ObjectDistance;
                }
            }
        }
        return ClosestObject;
    }
    /// <summary>
    /// A trigger named exactly dollarPile(Clone) pays a random 5 to 9, since the int Random.Range
    /// excludes its upper bound, and is then destroyed so it pays only once.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        if(other.name == "dollarPile(Clone)") {
            int DollarsFound = UnityEngine.Random.Range(5, 10);
            MainManager.instance.SM.PlayEarnedMoney();
            MainManager.instance.AddSoftCurrency(DollarsFound);
            GetComponent<PlayerAtts>().hud.ChangeInfoText("you found some money! Found: " + DollarsFound, 2.0f);
            Destroy(other.gameObject);
        }
    }
}
