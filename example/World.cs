// The world along the street (the x axis at z = 0): the hoods and their gangsters, traffic on
// waypoint loops, the race checkpoints, the package places, the car dealer, the old shootout area
// and a cover trigger. Values the scripts read (times, speeds, counts) are set here plainly.
using System.Collections.Generic;
using QuickLod;
using UnityEngine;

public static partial class GameScene
{
	/// <summary>Hood_1..Hood_4 (MainManager.HoodAreas), their distance markers (HoodAreasDistanceGOs)
	/// and the old shootout's gangsters (Player.Enemies).</summary>
	public static GameObject[] Hoods, HoodDistanceMarkers, ShootoutEnemies;

	static GameObject aiShot;

	/// <summary>A trigger box on the Ignore Raycast layer, so shots and sight rays pass through it.</summary>
	static void Trigger(GameObject go, Vector3 size)
	{
		AddBox(go, size, true);
		go.layer = 2;
	}

	static void BuildWorld()
	{
		aiShot = SoundPrefab("AiShot");
		BuildHoods();
		BuildTraffic();
		BuildRace();
		BuildPackages();
		BuildShootout();

		GameObject dealer = Root("CarDealer", new Vector3(30, 0, 8));
		Trigger(dealer, new Vector3(8, 4, 10));
		dealer.AddComponent<CarDealer>();

		GameObject cover = Root("Cover", new Vector3(15, 0, 5));
		Trigger(cover, new Vector3(4, 3, 2));
		cover.AddComponent<ToCover>().autoCrouchIfUp = true;
		Make("Spline1", cover, cover.transform.position).AddComponent<BezierSpline>();
	}

	// Hood_1..Hood_4 at x = -60, 120, -125, 300: hood 1 is the player's (team 1), the others are
	// enemy hoods (team 2). Three gangsters each, off the street at z = +-15. The middle hoods (2
	// and 3) stand within 130 of the spawn, so they stay on until their saved owner is applied.
	static void BuildHoods()
	{
		Hoods = new GameObject[4];
		HoodDistanceMarkers = new GameObject[4];
		float[] xs = { -60, 120, -125, 300 };
		for (int n = 1; n <= 4; n++)
		{
			Vector3 centre = new Vector3(xs[n - 1], 0, 0);
			GameObject hood = Hoods[n - 1] = Root("Hood_" + n, centre);
			HoodControl control = hood.AddComponent<HoodControl>();
			control.HoodDistrictNumber = n;
			control.HoodTeam = n == 1 ? 1 : 2;
			HoodDistanceMarkers[n - 1] = Make("DistanceMarker", hood, centre);
			for (int i = 0; i < 3; i++)
			{
				AiCombat ai = Gangster("Gangster_" + n + "_" + (i + 1), hood, centre + new Vector3(12 * i - 12, 0, i == 1 ? -15 : 15), i + 1);
				ai.HoodArea = n;
				ai.HoodTeam = control.HoodTeam;
			}
		}
	}

	/// <summary>A hood gangster or package guard: AI input holding a gun of the given style, a body
	/// with the parts the ragdoll copies, a map item, and cash and ammo drops.</summary>
	static AiCombat Gangster(string name, GameObject hood, Vector3 at, int style)
	{
		GameObject g = hood != null ? Make(name, hood, at, "AiEnemy") : Root(name, at, "AiEnemy");
		g.layer = GangsterLayer;
		g.AddComponent<Rigidbody>();
		AddCapsule(g, 0.3f, 1.8f);
		AddAnimator(g);
		g.AddComponent<SetupAndUserInput>().IsAI = true;
		PlayerAtts atts = g.AddComponent<PlayerAtts>();
		atts.weaponHolders = new List<Transform>();
		atts.target = g.transform;
		GameObject hand = Make("RightHandHold", Make("RightHand", g, at + new Vector3(0.3f, 1.2f, 0.3f)), at + new Vector3(0.3f, 1.2f, 0.3f));
		atts.RightHandHold = hand.transform;
		// Above the capsule, so shots from the gun held there start outside the gangster's own collider.
		atts.Arm = Make("Arm", g, at + new Vector3(0, 2, 0)).transform;

		GameObject gun = Make("Gun_" + style, hand, hand.transform.position);
		GunAtt gunAtt = gun.AddComponent<GunAtt>();
		gunAtt.weaponName = gun.name;
		gunAtt.gunStyle = gunAtt.bulletStyle = style;
		gunAtt.maxClipCapacity = gunAtt.currentClipCapacity = 30;
		gunAtt.fireSpeed = 4;
		gunAtt.spawn = Make("Spawn", gun, at + new Vector3(0.3f, 1.2f, 0.8f)).transform;
		gunAtt.muzzleFlash = Make("MuzzleFlash", gun, gunAtt.spawn.position);
		gunAtt.muzzleFlash.SetActive(false);
		gunAtt.sounds = new Sounds { fireSounds = new List<GameObject> { aiShot } };
		atts.Guns = new List<GameObject> { gun };
		atts.lastGun = gun.transform;

		g.AddComponent<bl_MiniMapItem>().enabled = false;
		AiCombat ai = g.AddComponent<AiCombat>();
		ai.AIbody = Make("AIbody", g, at);
		ai.AIbody.AddComponent<SkinnedMeshRenderer>();
		ai.ArrowTarget = Make("ArrowTarget", g, at + new Vector3(0, 2.5f, 0));
		OnEnableSet0 zero = ai.ArrowTarget.AddComponent<OnEnableSet0>();
		zero.Set_X_0 = zero.Set_Z_0 = true;
		ai.ArrowTarget.SetActive(false);
		for (int w = 1; w <= 3; w++)
		{
			GameObject shown = Make("Weapon_" + w, hand, hand.transform.position);
			shown.SetActive(false);
			Set(ai, "Weapon_" + w, shown);
		}
		string[] parts = { "LeftLeg", "RightLeg", "Hips", "Spine", "LeftArm", "RightArm", "Head" };
		for (int i = 0; i < parts.Length; i++)
			Set(ai, parts[i], Make(parts[i], g, at + new Vector3(0, 0.4f + 0.2f * i, 0)));
		ai.MoneyStack = DollarPilePrefab;
		ai.AmmoDrop = AmmoBoxPrefab;
		return ai;
	}

	// Cars drive a loop on the street (eastward at z = -8, westward at z = 8, turning at x = -40 and
	// 200): lanes 8 from the middle, so a car's look-ahead (10 units, 45 degrees) lets it pass a
	// player standing at the spawn. Pedestrians walk a loop on the north sidewalk (z = 12 and 16,
	// x = -30..100). A parked car stands west of the player's spawn.
	static void BuildTraffic()
	{
		Loop("CarWaypoints", -40, 200, -8, 8);
		Loop("SidewalkWaypoints", -30, 100, 12, 16);
		Agent("TrafficCar_1", new Vector3(-20, 0, -8), 90, 2);
		Agent("TrafficCar_2", new Vector3(60, 0, -8), 90, 3);
		Agent("TrafficCar_3", new Vector3(40, 0, 8), 270, 2);
		Agent("ParkedCar", new Vector3(-6, 0, 0), 90, 3).ParkedOrIdle = true;
		Agent("Pedestrian_1", new Vector3(-10, 0, 12), 90, 0);
		Agent("Pedestrian_2", new Vector3(30, 0, 16), 270, 0);
		Agent("Pedestrian_3", new Vector3(60, 0, 12), 90, 0);
		// An idle bystander off the sidewalk: there half the time, facing anywhere.
		AiManager bystander = Agent("Bystander", new Vector3(25, 0, 22), 0, 0);
		bystander.ParkedOrIdle = true;
		bystander.gameObject.AddComponent<RandomActivate>();
		bystander.gameObject.AddComponent<RandomStartYRotation>();
	}

	// Four waypoint triggers at the corners, each facing and linked to the next, counter-clockwise
	// seen from above.
	static void Loop(string name, float x0, float x1, float z0, float z1)
	{
		GameObject loop = Root(name);
		Vector3[] corners = { new Vector3(x0, 0, z0), new Vector3(x1, 0, z0), new Vector3(x1, 0, z1), new Vector3(x0, 0, z1) };
		WaypointInfo[] points = new WaypointInfo[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject point = Make(name + "_" + i, loop, corners[i], "AiWaypoints");
			Trigger(point, new Vector3(3, 3, 3));
			points[i] = point.AddComponent<WaypointInfo>();
		}
		for (int i = 0; i < 4; i++)
		{
			points[i].NextWaypoint = points[(i + 1) % 4].gameObject;
			points[i].transform.LookAt(points[(i + 1) % 4].transform);
		}
	}

	/// <summary>A traffic car of carType 2 or 3 (its drivable copy is Resources "Cars/Car_2" or
	/// "Cars/Car_3") or, for carType 0, a pedestrian whose two LOD levels each hold an Animation with
	/// the walk, idle and death clips.</summary>
	static AiManager Agent(string name, Vector3 at, float yaw, int carType)
	{
		bool car = carType > 0;
		GameObject a = Root(name, at, car ? "AiCar" : "AiPedestrian");
		a.AddComponent<Rigidbody>();
		GameObject colliders = Make("CollidersHolder", a, at);
		if (car)
			AddBox(colliders, new Vector3(1.8f, 1.4f, 4)).center = new Vector3(0, 0.7f, 0);
		else
		{
			AddCapsule(colliders, 0.3f, 1.8f);
			a.layer = colliders.layer = PedestrianLayer;
		}
		LodObjectReplacement lod = a.AddComponent<LodObjectReplacement>();
		AiManager ai = a.AddComponent<AiManager>();
		ai.IsVehicle = car;
		ai.CarType = carType;
		ai.CollidersHolder = colliders;
		ai.CashStack = DollarPilePrefab;
		ai.FowardRandomness = 10;
		ai.MaxSpeed = car ? 8 : 1.5f;
		ai.TurningSpeed = car ? 3 : 5;
		ai.CollisionDetectedWithin = car ? 10 : 4;
		if (car)
		{
			ai.EngineSmokeParticles = Make("EngineSmoke", a, at);
			ai.EngineFireParticles = Make("EngineFire", a, at);
		}
		float[] distances = car ? new float[] { 30, 60, 100 } : new float[] { 25, 60 };
		lod.Lods = new LodObjectReplacement.LodEntry[distances.Length];
		for (int i = 0; i < distances.Length; i++)
		{
			GameObject level = Make("LOD" + i, a, at);
			level.AddComponent<AiDetectLOD>().AM = ai;
			if (!car)
			{
				Animation anim = level.AddComponent<Animation>();
				foreach (string clip in new[] { "walk", "idle1", "death forward", "death backward" })
					anim.AddClip(new AnimationClip { name = clip }, clip);
				anim.clip = anim.GetClip("walk");
			}
			lod.Lods[i] = new LodObjectReplacement.LodEntry { Lod = level, Distance = distances[i] };
		}
		a.transform.eulerAngles = new Vector3(0, yaw, 0);
		return ai;
	}

	// Four checkpoints across the street, x = 50..200; the timer prefab starts at 60 s.
	static void BuildRace()
	{
		GameObject timer = Root("RaceTimer");
		timer.AddComponent<TimerScript>().timeLeft = 60;
		GameObject race = Root("RaceCheckpoints", new Vector3(100, 0, 0));
		RaceEvent events = race.AddComponent<RaceEvent>();
		events.timerPref = Prefab(timer);
		events.numberOfChecks = 2;
		for (int i = 0; i < 4; i++)
		{
			GameObject check = Make("CheckPoint_" + (i + 1), race, new Vector3(50 + 50 * i, 0, 0));
			Trigger(check, new Vector3(6, 4, 14));
			check.AddComponent<CheckPoint>();
			check.AddComponent<bl_MiniMapItem>().enabled = false;
		}
	}

	// Package places beside the street at x = 40, 110, 170, 240; the suitcase brings 1-3 guards.
	static void BuildPackages()
	{
		GameObject suitcase = Root("Suitcase");
		Trigger(suitcase, new Vector3(3, 3, 3));
		suitcase.AddComponent<PackageScript>().enemyPref = Prefab(Gangster("Guard", null, Vector3.zero, 1).gameObject);
		suitcase.AddComponent<bl_MiniMapItem>().enabled = false;
		suitcase.AddComponent<RotationArroundY>();
		GameObject destination = Root("Destination");
		Trigger(destination, new Vector3(4, 3, 4));
		destination.AddComponent<DestinationScript>();
		destination.AddComponent<bl_MiniMapItem>().enabled = false;
		Make("Marker", destination, Vector3.up * 3).AddComponent<RotationArroundZ>();

		PackageEvent events = Root("PackagePlaces").AddComponent<PackageEvent>();
		events.suitCases = new[] { Prefab(suitcase) };
		events.theDestination = Prefab(destination);
		float[] xs = { 40, 110, 170, 240 };
		events.packagePlaces = new Transform[4];
		for (int i = 0; i < 4; i++)
			events.packagePlaces[i] = Make("PackagePlace_" + (i + 1), events.gameObject, new Vector3(xs[i], 0, i % 2 == 0 ? 12 : -12)).transform;
	}

	// The old shootout south of the street: three EnemyGangsters, each with a pistol, a shotgun and
	// a tommy gun (one shown at Start), a MuzzleFlash in each. They stand over 30 (their sight) from
	// the street's middle, so they see the player only south of it.
	static void BuildShootout()
	{
		GameObject area = Root("ShootoutArea", new Vector3(60, 0, -20));
		area.AddComponent<ShootoutArea>();
		ShootoutEnemies = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			Vector3 at = new Vector3(52 + 8 * i, 0, i == 1 ? -34 : -32);
			GameObject e = ShootoutEnemies[i] = Make("EnemyGangster_" + (i + 1), area, at);
			EnemyGangster enemy = e.AddComponent<EnemyGangster>();
			// Below the sight ray's start (1.5 up), so the gangster's own box never blocks it.
			enemy.Colliders = Make("Colliders", e, at, "EnemyRagdoll");
			AddBox(enemy.Colliders, new Vector3(0.6f, 1.4f, 0.6f)).center = new Vector3(0, 0.7f, 0);
			enemy.Character = Make("Character", e, at);
			enemy.Character.AddComponent<Animator>();
			enemy.AmmoDrop = AmmoBoxPrefab;
			foreach (string gun in new[] { "Pistol", "Shotgun", "TommyGun" })
			{
				GameObject w = Make(gun, e, at + new Vector3(0, 1.4f, 0.4f));
				Make("MuzzleFlash", w, w.transform.position).AddComponent<ParticleSystem>();
				Set(enemy, gun, w);
			}
		}
	}
}
