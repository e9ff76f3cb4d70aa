// The scene a Unity editor would hold, built in code: managers, UI, player, cameras, pools and the
// Resources prefabs, with blank placeholder art named as the scripts expect.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static partial class GameScene
{
	/// <summary>Layers of pedestrians and gangsters; MainManager.LockonLayers covers both.</summary>
	public const int PedestrianLayer = 9, GangsterLayer = 10;

	/// <summary>Index 1..7: the Weapon_1..Weapon_7 prefabs.</summary>
	public static GameObject[] WeaponPrefabs;
	/// <summary>
	/// Build sets Player and UiRoot, and the host reads them afterwards through Program.Find and
	/// Show. The two prefab fields go to the player, the gangsters and the cash and ammo drops.
	/// </summary>
	public static GameObject AmmoBoxPrefab, DollarPilePrefab, Player, UiRoot;

	/// <summary>Every scene root made through Make (the host's click also looks under inactive ones).</summary>
	public static readonly List<GameObject> Roots = new List<GameObject>();

	/// <summary>
	/// Placeholder cache keyed by name plus type name, so a Sprite and an AudioClip with the same
	/// name stay separate. Build clears it, so each build makes fresh placeholders.
	/// </summary>
	static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

	// The popups and screens of MainManager, each a child of the UI root named as its field.
	static readonly string[] Popups = { "ShopMenu", "WeaponShopMenu", "SoftCurrencyShopMenu", "CarShopMenu",
		"NotEnoughMoneyPop", "NotEnoughAmmoPop", "WeaponOfferPop", "ShootoutFinishedPop", "PackageFinishedPop",
		"RaceFinishedPop", "PlayerDiedPop", "RateGamePop", "CloseGamePop", "AskForShootoutPop", "QuitGangWarPop",
		"OwnGangPop", "StartGangWarPop", "StartRaceMissionPop", "QuitRaceMissionPop", "StartPackageMissionPop",
		"QuitPackageMissionPop", "FailedRaceMissionPop", "MissionsMenu", "sellCarPop", "StartGamePop",
		"LoadingScreen", "AlphaScreen", "MenuBackgroundScreen", "LoadingScreenBlack", "TutorialArea", "MiniMap" };

	// Weapon 1 is the starter; 2..7 are sold in the shop under these names (the offer matches them).
	static readonly string[] GunNames = { null, "Colt", "Pistol", "Magnum", "Mp5", "Thompson", "Uzi", "M16" };
	/// <summary>
	/// Indexed by weapon number like GunNames, with slot 0 unused. Weapon 4 (Mp5), for example,
	/// gets style 2, a 30-round clip and damage 1. Style also becomes bulletStyle, and Show reads
	/// the reserve at currentMagz[bulletStyle - 1], so real weapons need a style of 1 or more.
	/// </summary>
	static readonly int[] GunStyle = { 0, 1, 1, 1, 2, 2, 2, 3 };
	static readonly int[] GunClip = { 0, 12, 15, 6, 30, 50, 32, 30 };
	static readonly int[] GunDamage = { 0, 1, 1, 3, 1, 2, 1, 2 };

	/// <summary>
	/// The position is world space and stays so after parenting, because SetParent is called with
	/// worldPositionStays true. Positions passed for children are therefore world coordinates, not
	/// offsets from the parent. Objects made without a parent go into Roots, which Build activates
	/// at the end and Program.Find searches.
	/// </summary>
	public static GameObject Make(string name, GameObject parent = null, Vector3 position = default, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null)
			go.tag = tag;
		go.transform.position = position;
		if (parent != null)
			go.transform.SetParent(parent.transform, true);
		else
			Roots.Add(go);
		return go;
	}

	/// <summary>
	/// Roots start inactive, so their scripts do not wake while Build is still filling their
	/// fields. Build turns them on in a fixed order at the end.
	/// </summary>
	static GameObject Root(string name, Vector3 position = default, string tag = null)
	{
		GameObject go = Make(name, null, position, tag);
		go.SetActive(false);
		return go;
	}

	// One placeholder per name, so the sprites the shop and the offer show are the same objects.
	static T Art<T>(string name, System.Func<T> make) where T : Object
	{
		Object found;
		// On a miss the factory runs once and its result is stored. Later calls with the same name
		// and type return that first object and never run their own factory.
		if (!art.TryGetValue(name + typeof(T).Name, out found))
			art[name + typeof(T).Name] = found = make();
		return (T)found;
	}

	public static Sprite BlankSprite(string name) { return Art(name, () => new Sprite(name)); }

	public static AudioClip Clip(string name) { return Art(name, () => new AudioClip(name)); }

	/// <summary>
	/// The trigger flag makes the box report overlaps instead of blocking. AddSphere below follows
	/// the same pattern.
	/// </summary>
	public static BoxCollider AddBox(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	public static SphereCollider AddSphere(GameObject go, float radius, bool trigger = false)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>A standing character's capsule: feet at the object's origin.</summary>
	public static CapsuleCollider AddCapsule(GameObject go, float radius, float height)
	{
		CapsuleCollider c = go.AddComponent<CapsuleCollider>();
		c.radius = radius;
		c.height = height;
		// The centre is raised by half the height so the bottom sits on the origin. Height 2 gives
		// a centre at y = 1 and a span of 0..2.
		c.center = new Vector3(0, height / 2, 0);
		return c;
	}

	/// <summary>The character animator with the weapon behaviours (player and gangsters).</summary>
	public static Animator AddAnimator(GameObject go)
	{
		// The same four behaviours go on every character. AimStateSMB in turn drives a
		// WeaponReadySMB it owns.
		Animator a = go.AddComponent<Animator>();
		a.AddBehaviour(new AimStateSMB());
		a.AddBehaviour(new WeaponDrawSMB());
		a.AddBehaviour(new MoveSMB());
		a.AddBehaviour(new WeaponLeftHandIKSMB());
		return a;
	}

	static Text AddText(string name, GameObject parent, string text = "")
	{
		Text t = Make(name, parent).AddComponent<Text>();
		// The text defaults to empty, and Show skips empty texts until something sets them.
		t.text = text;
		return t;
	}

	static Image AddImage(string name, GameObject parent, Sprite sprite = null)
	{
		Image i = Make(name, parent).AddComponent<Image>();
		i.sprite = sprite;
		return i;
	}

	/// <summary>
	/// Assigns a public instance field by its name through reflection. GetField without binding
	/// flags finds public fields only, and an unknown name returns null, so SetValue then throws
	/// NullReferenceException. It is used where field names are numbered or match object names,
	/// such as Weapon_1..Weapon_7 and the popups.
	/// </summary>
	static void Set(object target, string field, object value) { target.GetType().GetField(field).SetValue(target, value); }

	/// <summary>Builds the whole scene into a fresh engine state, PlayerPrefs bound to prefsPath.</summary>
	public static void Build(string prefsPath)
	{
		// Static state from any earlier build is reset before anything is created. Clearing Roots
		// and art keeps old roots from being reactivated and old placeholders from being reused.
		Host.Reset(prefsPath);
		CrossPlatformInputManager.Clear();
		AdmobAdAgent.Clear();
		Unibill.Unibiller.Clear();
		Roots.Clear();
		art.Clear();

		// Prefabs come first because the player, the gangsters and the drops read WeaponPrefabs,
		// AmmoBoxPrefab and DollarPilePrefab. The UI comes before the managers and the player,
		// since both look up children under UiRoot.
		BuildPrefabs();
		GameObject ui = BuildUi();
		GameObject cameras = BuildCameras();
		// The MainManager root is created here but filled only after the player and pools exist.
		// BuildMainManager references both.
		GameObject managers = Root("MainManager");
		GameObject others = BuildManagers();
		BuildPlayer(cameras);
		GameObject pools = BuildPools();
		// includeInactive is needed because the Managers root is still inactive at this point.
		MainManager mm = BuildMainManager(managers, pools, others.GetComponentInChildren<SoundManager>(true));

		BuildWorld();
		// These arrays exist only after BuildWorld has filled them, so they are handed over
		// afterwards.
		mm.HoodAreas = Hoods;
		mm.HoodAreasDistanceGOs = HoodDistanceMarkers;
		Player.GetComponent<global::Player>().Enemies = ShootoutEnemies;

		// UI and cameras first (the player's Awake finds the Hud, Decals and CrossHair by tag), then
		// MainManager (its Awake sets the instance the others use), then the rest and the world.
		foreach (GameObject go in new[] { ui, cameras, managers, others, Player, pools })
			go.SetActive(true);
		// Prefabs were removed from Roots, so this pass reaches only scene objects. It loops over
		// a copy so that roots added while objects activate cannot break the enumeration.
		foreach (GameObject go in Roots.ToArray())
			go.SetActive(true);
	}

	static void BuildPrefabs()
	{
		// Eight slots so the index equals the weapon number 1..7; slot 0 stays null.
		WeaponPrefabs = new GameObject[8];
		// All seven weapons share one dry and one reload sound prefab, and each weapon gets its
		// own fire sound.
		GameObject dry = SoundPrefab("Dry"), reload = SoundPrefab("Reload");
		for (int n = 1; n <= 7; n++)
		{
			GameObject w = Root("Weapon_" + n);
			Rigidbody body = w.AddComponent<Rigidbody>();
			body.isKinematic = true;
			AddBox(w, new Vector3(1, 1, 1), true);
			AddSphere(w, 0.2f);
			w.AddComponent<WeaponTake>();
			GunAtt g = w.AddComponent<GunAtt>();
			g.weaponName = GunNames[n];
			g.gunStyle = g.bulletStyle = GunStyle[n];
			g.maxClipCapacity = g.currentClipCapacity = GunClip[n];
			g.Damage = GunDamage[n];
			// The cached sprite named after the gun is the same object the shop and the weapon
			// offer show.
			g.hudImage = BlankSprite(GunNames[n]);
			g.crosshairSprite = BlankSprite("Crosshair");
			// The weapon root is at the origin, so these world positions place the spawn 0.5 and
			// the flash 0.55 in front of it.
			g.spawn = Make("Spawn", w, new Vector3(0, 0, 0.5f)).transform;
			g.muzzleFlash = Make("MuzzleFlash", w, new Vector3(0, 0, 0.55f));
			g.muzzleFlash.SetActive(false);
			g.sounds = new Sounds { fireSounds = new List<GameObject> { SoundPrefab(GunNames[n] + "Shot") }, dry = dry, reload = reload };
			WeaponPrefabs[n] = Prefab(w);
		}

		GameObject box = Root("AmmoBox");
		AddBox(box, new Vector3(1, 1, 1), true);
		box.AddComponent<AmmoBox>();
		AmmoBoxPrefab = Prefab(box);

		GameObject cash = Root("dollarPile");
		AddBox(cash, new Vector3(1, 1, 1), true);
		DollarPilePrefab = Prefab(cash);

		// The start car (type 1, skin 1) and the cars the shop sells and traffic swaps for: types
		// 1..3, unskinned (skin 0) and skins 1..2.
		for (int type = 1; type <= 3; type++)
			for (int skin = 0; skin <= 2; skin++)
			{
				// Type 2 with skin 0 gives "Car_2", and type 3 with skin 1 gives "Car_3_1". Nine
				// prefabs are registered, each under "Cars/" plus its name.
				string name = "Car_" + type + (skin > 0 ? "_" + skin : "");
				GameObject car = Root(name, default, "PlayerCar");
				car.AddComponent<Rigidbody>();
				AddBox(car, new Vector3(1.8f, 1.4f, 3.2f));
				// A trigger child tagged PlayerCollider has the same size as the solid box.
				AddBox(Make("PlayerCollider", car, default, "PlayerCollider"), new Vector3(1.8f, 1.4f, 3.2f), true);
				car.AddComponent<RCCCarControllerV2>().enabled = false;
				PlayerCar pc = car.AddComponent<PlayerCar>();
				pc.CarType = type;
				// The reward grows with the type, so type 3 pays 300.
				pc.CarReward = 100 * type;
				Host.RegisterResource("Cars/" + name, Prefab(car));
			}
	}

	/// <summary>An asset: taken out of the scene, active itself so its copies start active.</summary>
	static GameObject Prefab(GameObject go)
	{
		// Taking the object out of Roots keeps it out of Build's final activation and out of
		// Program.Find's search of inactive objects.
		Roots.Remove(go);
		Host.Prefab(go);
		go.SetActive(true);
		return go;
	}

	// A fire/dry/reload sound object: it plays its clip when spawned and goes away.
	static GameObject SoundPrefab(string clip)
	{
		// The sound object keeps its clip for one second, then DestroyAfterSeconds removes it.
		GameObject go = Root(clip + "Sound");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		go.AddComponent<DestroyAfterSeconds>().Seconds = 1;
		return Prefab(go);
	}

	static GameObject BuildUi()
	{
		// UiRoot must be set before BuildManagers, BuildPlayer and BuildMainManager run, because
		// all three find UI children through it.
		GameObject ui = UiRoot = Root("UI");
		foreach (string name in Popups)
			Make(name, ui).SetActive(false);
		Make("LoadingScreenTXT", ui.transform.Find("LoadingScreen").gameObject);
		ui.transform.Find("MiniMap").gameObject.AddComponent<bl_MiniMap>();

		GameObject offer = ui.transform.Find("WeaponOfferPop").gameObject;
		AddText("PriceNew", offer);
		AddText("PriceOld", offer);
		AddImage("WeaponImage", offer);
		WeaponOffer wo = offer.AddComponent<WeaponOffer>();
		// The offer's Weapon_2..Weapon_7 fields get the same cached sprites the shop uses.
		for (int n = 2; n <= 7; n++)
			Set(wo, "Weapon_" + n, BlankSprite(GunNames[n]));
		AddText("Price", ui.transform.Find("sellCarPop").gameObject);
		AddText("SoftCurrencyInShopMenuText", ui.transform.Find("ShopMenu").gameObject);

		GameObject hud = Make("HUD", ui, default, "Hud");
		// BuildMainManager wires these texts to MainManager by matching their names to its fields.
		// A name with no matching field stays unwired.
		foreach (string name in new[] { "PlayerHealthText", "SoftCurrencyText", "HardCurrencyText", "GangstersLeftText" })
			AddText(name, hud);
		// This one starts with text, so Show prints it from the first frame.
		AddText("StartMissionText", hud, "Choose Mission");
		Hud h = hud.AddComponent<Hud>();
		h.infoText = AddText("InfoText", hud);
		h.clipText = AddText("ClipText", hud);
		h.magzText = AddText("MagzText", hud);
		h.weaponImage = AddImage("HudWeaponImage", hud);
		// The weapon menu: ten slots, shown as guns are picked up.
		h.menu = Make("Menu", hud);
		h.menuItems = new MenuItemHolder[10];
		for (int i = 0; i < 10; i++)
		{
			h.menuItems[i] = AddImage("MenuItem_" + (i + 1), h.menu).gameObject.AddComponent<MenuItemHolder>();
			h.menuItems[i].gameObject.SetActive(false);
		}
		h.menu.SetActive(false);
		Make("Decals", ui, default, "Decals").AddComponent<Decals>();
		Make("CrossHair", ui, default, "CrossHair").AddComponent<Crosshair>();

		GameObject controls = Make("Controls", ui);
		// BuildPlayer assigns Player fields by these exact names, so renaming a child here breaks
		// that wiring.
		foreach (string name in new[] { "WalkingControls", "DrivingControls", "CombatControls", "EnterExitCarButton", "StartMissionButton", "TutorialControls_1", "TutorialControls_2" })
			Make(name, controls);
		foreach (string name in new[] { "AimingControls", "JumpControl" })
			Make(name, controls.transform.Find("CombatControls").gameObject);
		controls.transform.Find("StartMissionButton").gameObject.AddComponent<Image>();
		// Aiming and the two tutorial controls start hidden; the other controls start visible.
		controls.transform.Find("CombatControls/AimingControls").gameObject.SetActive(false);
		controls.transform.Find("TutorialControls_1").gameObject.SetActive(false);
		controls.transform.Find("TutorialControls_2").gameObject.SetActive(false);
		foreach (string name in new[] { "Gas", "Brake", "SteerLeft", "SteerRight" })
			Make(name, controls.transform.Find("DrivingControls").gameObject).AddComponent<RCCUIController>();
		return ui;
	}

	static GameObject BuildCameras()
	{
		GameObject cams = Root("Cameras");
		// Both cameras are tagged MainCamera, but the car camera starts inactive, so only the
		// third-person one is live at first.
		GameObject tps = Make("TPSCamera", cams, new Vector3(0, 2, -4), "MainCamera");
		tps.AddComponent<Camera>();
		// Both are world positions 30 units ahead of the camera (z = -4 to 26), so FireReference
		// sits exactly on TargetSphere.
		GameObject target = Make("TargetSphere", tps, new Vector3(0, 2, 26));
		Make("FireReference", target, new Vector3(0, 2, 26));
		TPSCamera cam = tps.AddComponent<TPSCamera>();
		// Matches the camera's start offset.
		cam.distV = new Vector3(0, 2, -4);
		cam.target = target.transform;
		cam.moveReference = Make("MoveReference", cams).transform;
		GameObject rcc = Make("RCCCamera", cams, new Vector3(0, 3, -7), "MainCamera");
		rcc.AddComponent<Camera>();
		rcc.AddComponent<RCCCarCamera>();
		rcc.SetActive(false);
		return cams;
	}

	static GameObject BuildManagers()
	{
		GameObject others = Root("Managers");
		Make("SaveManager", others).AddComponent<SaveManager>();
		Make("Analytics", others).AddComponent<Analytics>();
		GameObject sound = Make("SoundManager", others);
		for (int i = 0; i < 3; i++)
			sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		// Every public AudioClip field gets a clip named after the field with "Sound" removed and
		// trailing underscores trimmed. A field named Click_Sound, for example, would get the clip
		// "Click".
		foreach (System.Reflection.FieldInfo f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(sm, Clip(f.Name.Replace("Sound", "").TrimEnd('_')));

		GameObject menu = UiRoot.transform.Find("WeaponShopMenu").gameObject;
		ShopManager shop = Make("ShopManager", others).AddComponent<ShopManager>();
		// CarPrices has one entry per car type with index 0 free. WeaponPrices index i is weapon i
		// + 2, so 200 is the Pistol's price.
		shop.CarPrices = new[] { 0, 500, 2000, 5000 };
		shop.WeaponPrices = new[] { 200, 400, 800, 1200, 1600, 2500 };
		shop.WeaponLocks = new GameObject[6];
		shop.WeaponPricesText = new Text[6];
		shop.WeaponImages = new Sprite[6];
		shop.CarImages = new Sprite[0];
		for (int i = 0; i < 6; i++)
		{
			// With i = 0 this makes WeaponLock_2, WeaponPrice_2 and the Pistol sprite, keeping the
			// shop's indices in step with the weapon numbers.
			shop.WeaponLocks[i] = Make("WeaponLock_" + (i + 2), menu);
			shop.WeaponPricesText[i] = AddText("WeaponPrice_" + (i + 2), menu);
			shop.WeaponImages[i] = BlankSprite(GunNames[i + 2]);
		}
		shop.EmptyStar = BlankSprite("EmptyStar");
		shop.FullStar = BlankSprite("FullStar");
		shop.WeaponShop_DamageStars = Stars("DamageStar_", menu);
		shop.WeaponShop_ClipStars = Stars("ClipStar_", menu);
		shop.WeaponShop_FireRateStars = Stars("FireRateStar_", menu);
		shop.SelectedWeaponLock = Make("SelectedWeaponLock", menu);
		shop.SelectedWeaponPrice = AddText("SelectedWeaponPrice", menu);
		shop.SelectedWeaponPTB = AddText("SelectedWeaponPTB", menu);
		shop.SelectedWeaponImage = AddImage("SelectedWeaponImage", menu);
		return others;
	}

	static GameObject[] Stars(string name, GameObject parent)
	{
		// Always five stars, named prefix1..prefix5.
		GameObject[] stars = new GameObject[5];
		for (int i = 0; i < 5; i++)
			stars[i] = AddImage(name + (i + 1), parent).gameObject;
		return stars;
	}

	// The player: named "Player" (gangster shots match the name), tagged Player on the root capsule
	// (weapon and ammo pickups read its SetupAndUserInput), with a child collider named MainGangster
	// inside it for the package and destination triggers.
	static void BuildPlayer(GameObject cameras)
	{
		GameObject p = Player = Root("Player", Vector3.zero, "Player");
		p.AddComponent<Rigidbody>();
		// Radius 0.3 and height 2, spanning y = 0..2.
		AddCapsule(p, 0.3f, 2);
		// From 1.05 up: above the cash piles (0..1 high), which the capsule alone must pick up once.
		AddBox(Make("MainGangster", p, new Vector3(0, 1.5f, 0)), new Vector3(0.6f, 0.9f, 0.6f));
		AddAnimator(p);
		SetupAndUserInput input = p.AddComponent<SetupAndUserInput>();
		input.mainCamera = cameras.transform.Find("TPSCamera");
		PlayerAtts atts = p.AddComponent<PlayerAtts>();
		atts.Guns = new List<GameObject>();
		atts.weaponHolders = new List<Transform>();
		// Under a hand, so the gun's grip offsets that fixPosGunCoroutine sets are offsets from it.
		GameObject hand = Make("RightHand", p, new Vector3(0.3f, 1.2f, 0.3f));
		// Created at the hand's own position, so its local offset starts at zero.
		atts.RightHandHold = Make("RightHandHold", hand, hand.transform.position).transform;
		atts.Arm = Make("Arm", p, new Vector3(0.35f, 1.4f, 0.45f)).transform;
		atts.TargetSphere = input.mainCamera.Find("TargetSphere");

		global::Player pl = p.AddComponent<global::Player>();
		pl.Health = 100;
		pl.MMap = UiRoot.transform.Find("MiniMap").GetComponent<bl_MiniMap>();
		pl.MMap.m_Target = p;
		pl.TPCcam = input.mainCamera.gameObject;
		pl.RCCcam = cameras.transform.Find("RCCCamera").GetComponent<RCCCarCamera>();
		Transform controls = UiRoot.transform.Find("Controls");
		foreach (string name in new[] { "WalkingControls", "DrivingControls", "CombatControls", "EnterExitCarButton", "StartMissionButton", "TutorialControls_1", "TutorialControls_2" })
			Set(pl, name, controls.Find(name).gameObject);
		pl.AimingControls = controls.Find("CombatControls/AimingControls").gameObject;
		pl.JumpControl = controls.Find("CombatControls/JumpControl").gameObject;
		foreach (string name in new[] { "Gas", "Brake", "SteerLeft", "SteerRight" })
			Set(pl, name, controls.Find("DrivingControls/" + name).GetComponent<RCCUIController>());
		for (int n = 1; n <= 7; n++)
			Set(pl, "Weapon_" + n, WeaponPrefabs[n]);
		pl.AmmoBox = AmmoBoxPrefab;
		cameras.transform.Find("TPSCamera").GetComponent<TPSCamera>().player = p.transform;
	}

	// Impact effects ImpactArray_1..9, ten each, and five pooled ragdolls.
	static GameObject BuildPools()
	{
		GameObject pools = Root("Pools");
		for (int type = 1; type <= 9; type++)
		{
			GameObject holder = Make("ImpactArray_" + type, pools);
			// BuildMainManager collects the effects by child index, so their order and count of
			// ten must match. Each move script starts disabled.
			for (int i = 0; i < 10; i++)
			{
				GameObject fx = Make("Impact_" + type + "_" + i, holder);
				fx.AddComponent<ParticleSystem>();
				MoveAfterSeconds move = fx.AddComponent<MoveAfterSeconds>();
				move.Seconds = 1;
				move.enabled = false;
			}
		}
		GameObject dolls = Make("RagdollArray", pools);
		for (int i = 0; i < 5; i++)
		{
			GameObject doll = Make("Ragdoll_" + i, dolls);
			PooledRagDoll rd = doll.AddComponent<PooledRagDoll>();
			Make("Body", doll).AddComponent<SkinnedMeshRenderer>();
			// The body is found by name right after being made, which relies on "Body" being the
			// only child with that name.
			rd.Body = doll.transform.Find("Body").gameObject;
			foreach (string part in new[] { "Hips", "Spine", "Head", "LeftLeg", "RightLeg", "LeftArm", "RightArm" })
			{
				GameObject bone = Make(part, doll);
				bone.AddComponent<Rigidbody>();
				// Each ragdoll field takes the bone with its part name.
				Set(rd, part, bone);
			}
		}
		return pools;
	}

	static MainManager BuildMainManager(GameObject go, GameObject pools, SoundManager sound)
	{
		go.AddComponent<TakeScreenshot>();
		MainManager mm = go.AddComponent<MainManager>();
		mm.SM = sound;
		mm.BundleIndentifier = "com.gangster.town";
		mm.HouseAdCode = "house";
		mm.PlayerCharacterGameObject = mm.CurrentPlayerGameObject = Player;
		mm.PlayerSpawn = Make("PlayerSpawn", go, Vector3.zero);
		mm.PlayerCarSpawn = Make("PlayerCarSpawn", go, new Vector3(2, 0, 0));
		mm.PlayerCarSpawn.transform.eulerAngles = new Vector3(0, 90, 0);
		// Popups with no matching MainManager field are skipped, so Set never sees an unknown
		// name.
		foreach (string name in Popups)
			if (typeof(MainManager).GetField(name) != null)
				Set(mm, name, UiRoot.transform.Find(name).gameObject);
		mm.LoadingScreenTXT = UiRoot.transform.Find("LoadingScreen/LoadingScreenTXT").gameObject;
		// includeInactive is true because the UI root is still inactive, and all HUD texts would
		// otherwise be missed.
		foreach (Text t in UiRoot.transform.Find("HUD").GetComponentsInChildren<Text>(true))
			if (typeof(MainManager).GetField(t.name) != null)
				Set(mm, t.name, t);
		mm.SoftCurrencyInShopMenuText = UiRoot.transform.Find("ShopMenu/SoftCurrencyInShopMenuText").GetComponent<Text>();
		for (int type = 1; type <= 9; type++)
		{
			Transform holder = pools.transform.Find("ImpactArray_" + type);
			GameObject[] fx = new GameObject[10];
			for (int i = 0; i < 10; i++)
				fx[i] = holder.GetChild(i).gameObject;
			Set(mm, "ImpactArray_" + type, fx);
		}
		mm.RagdollArray = new GameObject[5];
		for (int i = 0; i < 5; i++)
			mm.RagdollArray[i] = pools.transform.Find("RagdollArray").GetChild(i).gameObject;
		mm.PooledLabelArray = new GameObject[0];
		// This is a layer bit mask: 1 << 9 is 512 and 1 << 10 is 1024, giving 1536.
		mm.LockonLayers = (1 << PedestrianLayer) | (1 << GangsterLayer);
		return mm;
	}
}

/// <summary>
/// The animator's aiming state, where WeaponReadySMB sits: entered once Aim is on at the start of
/// a frame, left the frame after Aim goes off (WeaponReadySMB turns it off as aiming ends).
/// </summary>
public class AimStateSMB : CustomSMB
{
	/// <summary>
	/// Created once on the first Init and reused on later ones, so its state carries over. The
	/// input reference is copied again on each Init.
	/// </summary>
	WeaponReadySMB ready;
	bool inState;

	public override void Init(Animator anim)
	{
		// Casting to object makes this a plain reference check that bypasses any == overload.
		if ((object)ready == null)
			ready = new WeaponReadySMB();
		ready.userInput = userInput;
		ready.Init(anim);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// On the first update with Aim set, the inner behaviour gets OnStateEnter and then
		// OnStateUpdate in the same call. On the first update with Aim cleared, it gets one
		// OnStateExit.
		if (animator.GetBool("Aim"))
		{
			if (!inState)
				ready.OnStateEnter(animator, stateInfo, layerIndex);
			inState = true;
			ready.OnStateUpdate(animator, stateInfo, layerIndex);
		}
		else if (inState)
		{
			inState = false;
			ready.OnStateExit(animator, stateInfo, layerIndex);
		}
	}

	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// IK reaches the inner behaviour only while it counts as entered.
		if (inState)
			ready.OnStateIK(animator, stateInfo, layerIndex);
	}
}
