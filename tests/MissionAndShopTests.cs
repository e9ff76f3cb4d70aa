// Gangsters, gang war, package and race missions, old shootout, weapon shop and offer, currency packs.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Unibill;
using Xunit;

public class MissionAndShopTests
{
	static GameObject Go(string n) { return Program.Find(n); }
	static AiCombat Ai(string n) { return Go(n).GetComponent<AiCombat>(); }
	static string Info { get { return GameScene.UiRoot.transform.Find("HUD/InfoText").GetComponent<Text>().text; } }
	static string Left { get { return Play.Main.GangstersLeftText.text; } }
	static int Cash { get { return Play.Main.SoftCurrency; } }
	static void NoException(Play p) { Assert.DoesNotContain("Exception", p.Log); }

	static float Flat(Vector3 a, Vector3 b) { return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)); }

	static void Until(Play p, Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.02f)
			p.Do("wait 0.02");
		Assert.True(done());
	}

	static void Shoot(Play p, Transform target, Func<bool> dead)
	{
		if (!Play.Player.GetComponent<SetupAndUserInput>().Aiming)
			p.Do("button Aim", "wait 0.1");
		PlayerAtts a = Play.Player.GetComponent<PlayerAtts>();
		for (int i = 0; i < 400 && !dead(); i++)
		{
			Play.Player.transform.position = target.position + new Vector3(-0.2f, 0, -2.2f);
			Vector3 s = a.cGun.GetComponent<GunAtt>().spawn.position, f = a.fireReference.position;
			RaycastHit h;
			bool on = Physics.Raycast(new Ray(s, f - s), out h, 200) && (h.transform == target || h.transform.parent == target);
			Vector3 r = f - s, t = target.position - s;
			float y = s.y + r.y * Flat(s, target.position) / Flat(s, f) - target.position.y, x = (r.z * t.x - r.x * t.z) / Flat(s, f);
			string look = on || (y > 0.3f && y < 1.2f) ? "0" : y > 0.7f ? "-3" : "3", turn = on || Math.Abs(x) < 0.15f ? "0" : x > 0 ? "1" : "-1";
			p.Do("axis VerticalLook " + look, "axis HorizontalLook " + turn, on ? "button Fire" : "", "wait 0.02");
		}
		p.Do("axis HorizontalLook 0", "axis VerticalLook 0", "wait 0.02");
		Assert.True(dead());
	}

	static void Kill(Play p, string gangster) { AiCombat ai = Ai(gangster); Shoot(p, ai.transform, () => ai.Dead); }

	// Job 9: a gangster wakes, alarms its hood when shot, fires back, dies with drops, revives when the player is far.
	[Fact]
	public void GangstersWakeFightDieAndRevive()
	{
		Play p = Play.Started();
		AiCombat g = Ai("Gangster_2_1");
		Assert.False(g.GetComponent<CapsuleCollider>().enabled);
		Kill(p, "Gangster_2_1");
		Assert.True(Ai("Gangster_2_2").Alarmed && Ai("Gangster_2_3").Alarmed);
		Assert.Contains(Play.Main.RagdollArray, r => r.activeSelf);
		Assert.NotNull(GameObject.Find("dollarPile(Clone)"));
		Assert.Equal(new[] { 10, 0, 0 }, GameObject.Find("AmmoBox(Clone)").GetComponent<AmmoBox>().magzInBox.Take(3));
		Until(p, () => Play.Player.Health < 100, 8);
		Assert.Equal("" + Play.Player.Health, Play.Main.PlayerHealthText.text);
		Play.Player.transform.position = Vector3.zero;
		Until(p, () => !g.Dead, 30);
		Assert.True(Vector3.Distance(g.OriginalPosition, g.transform.position) < 0.5f);
		Assert.Equal(5, g.Health);
		NoException(p);
	}

	// Job 10: a gang war in hood 2 counts down, pays 100 + health, takes the hood; quitting restores all, offers a weapon.
	[Fact]
	public void GangWarInAnEnemyHood()
	{
		Play p = Play.Started();
		Play.Player.transform.position = new Vector3(120, 0, 0);
		p.Do("wait 0.1", "click MainManager ShowMissionsMenu", "click Player StartMission_Shootout");
		Assert.True(Play.Open("StartGangWarPop") && Play.Player.IsInShootout);
		Assert.Equal("Gangsters left: 3", Left);
		Assert.Equal("Quit gang war", Play.Main.StartMissionText.text);
		Assert.Equal(new[] { false, true, false, false }, Play.Main.HoodAreas.Select(h => h.activeSelf));
		Assert.All(new[] { 1, 2, 3 }, i => Assert.True(Ai("Gangster_2_" + i).ArrowTarget.activeSelf));
		Assert.Equal(3, bl_MiniMapItem.ItemsWithIcons.Count);
		p.Do("click MainManager CloseAllMenus");
		Kill(p, "Gangster_2_1");
		Assert.Equal("Gangsters left: 2", Left);
		Kill(p, "Gangster_2_2");
		int cash = Cash;
		Kill(p, "Gangster_2_3");
		int reward = 100 + Play.Player.Health;
		Assert.Equal(cash + reward, Cash);
		Assert.Equal("Mission finished! Reward: " + reward, Info);
		p.Do("wait 1.1");
		Assert.True(Play.Open("ShootoutFinishedPop"));
		p.Do("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("HoodSave_Hood_2"));
		Assert.Equal(1, Ai("Gangster_2_1").HoodTeam);
		p.Do("click Player QuitMission_Shootout");
		Assert.False(Play.Player.IsInShootout);
		Assert.All(Play.Main.HoodAreas, h => Assert.True(h.activeSelf));
		Assert.Equal("", Left);
		Assert.Equal(100, Play.Player.Health);
		Assert.True(Play.Open("WeaponOfferPop"));
		NoException(p);
	}

	// Job 11: the guarded suitcase pays 50 and places a destination elsewhere; delivery pays 100 + health.
	[Fact]
	public void PackageMissionPaysPickupAndDelivery()
	{
		Play p = Play.Started().Do("click MainManager ShowMissionsMenu", "click Player StartMission_Package", "wait 0.1");
		PackageEvent ev = Go("PackagePlaces").GetComponent<PackageEvent>();
		GameObject suitcase = GameObject.Find("Suitcase(Clone)");
		Assert.True(Play.Open("StartPackageMissionPop") && Play.Player.IsInPackage);
		Assert.Contains(ev.packagePlaces, t => t.position == suitcase.transform.position);
		Assert.InRange(ev.spawnedEnemies.Count, 1, 3);
		Vector3 at = suitcase.transform.position;
		p.Do("click MainManager CloseAllMenus");
		Play.Player.transform.position = at;
		p.Do("wait 0.1");
		Assert.Equal(50, Cash);
		GameObject dest = GameObject.Find("Destination(Clone)");
		Assert.NotEqual(at, dest.transform.position);
		Play.Player.transform.position = dest.transform.position;
		p.Do("wait 0.1");
		Assert.Equal(50 + 100 + Play.Player.Health, Cash);
		p.Do("wait 1.1");
		Assert.Null(GameObject.Find("Guard(Clone)"));
		Assert.True(Play.Open("PackageFinishedPop"));
		NoException(p);
	}

	static void DriveThrough(Play p, GameObject check)
	{
		Play.Player.PlayerCar.transform.position = check.transform.position + Vector3.up * 0.5f;
		p.Do("wait 0.04");
		Play.Player.PlayerCar.transform.position = new Vector3(0, 0.5f, -30);
		p.Do("wait 0.04");
	}

	// Job 12: one checkpoint at a time, each adds 20 s; the last wins 100 + health.
	[Fact]
	public void RaceAddsTimePerCheckpointAndPaysTheWin()
	{
		Play p = Play.Started().Do("click Player EnterClosestCar", "click MainManager ShowMissionsMenu", "click Player StartMission_Race", "wait 0.2");
		RaceEvent race = Go("RaceCheckpoints").GetComponent<RaceEvent>();
		TimerScript timer = GameObject.Find("RaceTimer(Clone)").GetComponent<TimerScript>();
		Assert.True(Play.Open("StartRaceMissionPop") && Play.Player.IsInRace);
		p.Do("click MainManager CloseAllMenus", "wait 1");
		Assert.Equal("Time left:" + Mathf.FloorToInt(timer.timeLeft), Left);
		for (int checks = 2; checks > 0; checks--)
		{
			Assert.Single(race.checkPoints, c => c.gameObject.activeSelf);
			Assert.Contains(race.nextCheckPoint.GetComponent<bl_MiniMapItem>(), bl_MiniMapItem.ItemsWithIcons);
			float left = timer.timeLeft;
			DriveThrough(p, race.nextCheckPoint.gameObject);
			Assert.Equal(checks - 1, race.numberOfChecks);
			Assert.InRange(timer.timeLeft, left + 19, left + 20);
			p.Do("wait 0.1");
		}
		DriveThrough(p, race.nextCheckPoint.gameObject);
		Assert.False(Play.Player.IsDriving);
		Assert.Equal(100 + Play.Player.Health, Cash);
		Assert.True(timer == null);
		p.Do("wait 1.1");
		Assert.True(Play.Open("RaceFinishedPop"));
		NoException(p);
	}

	// Job 25: old shootout gangsters face and shoot the player (armor first), drop ammo; the last pays 100 + health.
	[Fact]
	public void OldShootoutGangstersShootArmorFirstAndPayTheLastKill()
	{
		Play p = Play.Started();
		Play.Player.Armor = 3;
		Play.Player.transform.position = new Vector3(60, 0, -22);
		Until(p, () => Play.Player.Armor == 0, 10);
		Assert.Equal(100, Play.Player.Health);
		Until(p, () => Play.Player.Health < 100, 10);
		EnemyGangster first = Play.Player.Enemies[0].GetComponent<EnemyGangster>();
		Assert.True(first.CanSeePlayer);
		Assert.True(Quaternion.Angle(first.transform.rotation, Quaternion.LookRotation(Play.Player.transform.position - first.transform.position)) < 5);
		int cash = 0;
		foreach (GameObject e in Play.Player.Enemies)
		{
			EnemyGangster g = e.GetComponent<EnemyGangster>();
			cash = Cash;
			Shoot(p, e.transform, () => g.Dead);
			Assert.False(g.Colliders.activeSelf);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<AmmoBox>(), b => Vector3.Distance(b.transform.position, e.transform.position) < 1);
		}
		int reward = 100 + Play.Player.Health;
		Assert.Equal(cash + reward, Cash);
		Assert.Equal("Mission finished! Reward: " + reward, Info);
		p.Do("wait 5.1");
		Assert.True(Play.Open("ShootoutFinishedPop"));
		NoException(p);
	}

	// Rule: hood 1 shows the own-gang popup; a kill elsewhere restarts the count; two in one enemy hood start its war.
	[Fact]
	public void TwoKillsInOneEnemyHoodStartAGangWarButNotInTheOwnHood()
	{
		Play p = Play.Started();
		Play.Player.transform.position = new Vector3(-60, 0, 0);
		p.Do("wait 0.1", "click Player StartMission_Shootout");
		Assert.True(Play.Open("OwnGangPop"));
		Assert.False(Play.Player.IsInShootout);
		p.Do("click MainManager CloseAllMenus");
		Kill(p, "Gangster_2_1");
		Play.Player.transform.position = new Vector3(-125, 0, 0);
		Until(p, () => Play.Main.HoodAreas[2].activeSelf, 2);
		Kill(p, "Gangster_3_1");
		Assert.False(Play.Player.IsInShootout);
		Shoot(p, Go("Gangster_3_3").transform, () => Play.Player.IsInShootout);
		Assert.True(Play.Open("StartGangWarPop"));
		Assert.Equal(3, Play.Player.CurrentHood);
		Assert.Equal("Gangsters left: 3", Left);
		Assert.False(Ai("Gangster_3_1").Dead || Ai("Gangster_3_3").Dead);
		NoException(p);
	}

	// Rule: quitting before pickup clears suitcase and guards and pays nothing.
	[Fact]
	public void PackageEarlyQuitPaysNothing()
	{
		Play p = Play.Started().Do("click Player StartMission_Package", "wait 0.1", "click MainManager ShowMissionsMenu");
		Assert.True(Play.Open("QuitPackageMissionPop"));
		p.Do("click Player QuitMission_Package", "wait 1.5");
		Assert.False(Play.Player.IsInPackage);
		Assert.Null(GameObject.Find("Suitcase(Clone)"));
		Assert.Null(GameObject.Find("Guard(Clone)"));
		Assert.Empty(bl_MiniMapItem.ItemsWithIcons);
		Assert.Equal(0, Cash);
		Assert.False(Play.Open("PackageFinishedPop"));
		Assert.True(Play.Open("WeaponOfferPop"));
		NoException(p);
	}

	// Rule: quitting after pickup also clears the destination; every place, the last one too, serves
	// as pickup and as destination, never both in one round.
	[Fact]
	public void PackageQuitAfterPickupClearsTheDestination()
	{
		Play p = Play.Started();
		Vector3 last = Go("PackagePlaces").GetComponent<PackageEvent>().packagePlaces[3].position;
		bool pickedLast = false, deliveredLast = false;
		int rounds = 0;
		while (rounds < 40 && !(pickedLast && deliveredLast))
		{
			rounds++;
			Play.Player.transform.position = Vector3.zero;
			p.Do("click Player StartMission_Package", "wait 0.1", "click MainManager CloseAllMenus");
			Vector3 at = GameObject.Find("Suitcase(Clone)").transform.position;
			Play.Player.transform.position = at;
			p.Do("wait 0.1");
			Vector3 dest = GameObject.Find("Destination(Clone)").transform.position;
			Assert.NotEqual(at, dest);
			pickedLast |= at == last;
			deliveredLast |= dest == last;
			p.Do("click Player QuitMission_Package", "wait 0.1", "click MainManager CloseAllMenus");
			Assert.Equal(50 * rounds, Cash);
			Assert.Null(GameObject.Find("Destination(Clone)"));
			Assert.Empty(bl_MiniMapItem.ItemsWithIcons);
		}
		Assert.True(pickedLast && deliveredLast);
		NoException(p);
	}

	// Rule: running out of time fails the race without pay; quitting then ends it.
	[Fact]
	public void RaceTimeoutFailsWithoutPay()
	{
		Play p = Play.Started().Do("click Player EnterClosestCar", "click Player StartMission_Race", "wait 0.2", "click MainManager CloseAllMenus", "wait 59.5");
		Assert.False(Play.Open("FailedRaceMissionPop"));
		p.Do("wait 1");
		Assert.True(Play.Open("FailedRaceMissionPop") && Play.Main.Paused);
		Assert.Null(GameObject.Find("RaceTimer(Clone)"));
		Assert.DoesNotContain("Won", p.Log);
		Assert.Equal(0, Cash);
		p.Do("click Player QuitMission_Race", "wait 1.1");
		Assert.False(Play.Player.IsInRace || Play.Open("FailedRaceMissionPop") || Play.Open("RaceFinishedPop"));
		Assert.True(Play.Open("WeaponOfferPop"));
		NoException(p);
	}

	// Rule: a quit race leaves no checkpoint on; each later race has all its checks and adds to its own timer;
	// a checkpoint the car stands in at the start counts at once, adds its 20 s and gets no marker; the last
	// checkpoint is picked too.
	[Fact]
	public void RaceAfterAQuitRaceRunsAlike()
	{
		Play p = Play.Started().Do("click Player EnterClosestCar", "click Player StartMission_Race", "wait 0.2", "click MainManager CloseAllMenus");
		RaceEvent race = Go("RaceCheckpoints").GetComponent<RaceEvent>();
		DriveThrough(p, race.nextCheckPoint.gameObject);
		p.Do("click Player QuitMission_Race", "wait 0.1", "click MainManager CloseAllMenus");
		Assert.DoesNotContain(race.checkPoints, c => c.gameObject.activeSelf);
		GameObject stoodIn = Go("CheckPoint_1"), last = Go("CheckPoint_4");
		int startsInside = 0;
		bool lastPicked = false;
		for (int i = 0; i < 40 && (i < 3 || startsInside == 0 || !lastPicked); i++)
		{
			Play.Player.PlayerCar.transform.position = stoodIn.transform.position + Vector3.up * 0.5f;
			p.Do("click Player StartMission_Race");
			bool inside = race.nextCheckPoint.gameObject == stoodIn;
			lastPicked |= race.nextCheckPoint.gameObject == last;
			p.Do("wait 0.2", "click MainManager CloseAllMenus");
			TimerScript timer = GameObject.Find("RaceTimer(Clone)").GetComponent<TimerScript>();
			Assert.Single(race.checkPoints, c => c.gameObject.activeSelf);
			Assert.Single(race.checkPoints, c => bl_MiniMapItem.ItemsWithIcons.Contains(c.GetComponent<bl_MiniMapItem>()));
			float left = timer.timeLeft;
			if (inside)
			{
				startsInside++;
				Assert.Equal(1, race.numberOfChecks);
				Assert.InRange(left, 79, 80);
			}
			else
			{
				Assert.Equal(2, race.numberOfChecks);
				DriveThrough(p, race.nextCheckPoint.gameObject);
				Assert.InRange(timer.timeLeft, left + 19, left + 20);
			}
			p.Do("click Player QuitMission_Race", "wait 0.1", "click MainManager CloseAllMenus");
		}
		Assert.True(startsInside > 0 && lastPicked);
		NoException(p);
	}

	static ShopManager Shop { get { return ShopManager.instance; } }
	static string[] Guns { get { return Play.Player.GetComponent<PlayerAtts>().Guns.Select(g => g.GetComponent<GunAtt>().weaponName).ToArray(); } }
	static string[] Stars(GameObject[] stars) { return stars.Select(s => s.GetComponent<Image>().sprite.name).ToArray(); }

	// Job 14: locks, prices, image, stars; buying pays, unlocks, saves, spawns the gun; an owned one says so.
	[Fact]
	public void WeaponShopSellsOnceAndSaves()
	{
		Play p = Play.Started();
		Play.Main.AddSoftCurrency(1000);
		p.Do("click MainManager ShowWeaponShopMenu");
		Assert.True(Play.Open("WeaponShopMenu"));
		Assert.All(Shop.WeaponLocks, l => Assert.False(l.activeSelf));
		Assert.Equal(new[] { "200", "400", "800", "1200", "1600", "2500" }, Shop.WeaponPricesText.Select(t => t.text));
		p.Do("click ShopManager SelectWeapon 2");
		Assert.Equal("400", Shop.SelectedWeaponPrice.text);
		Assert.Equal("Magnum", Shop.SelectedWeaponImage.sprite.name);
		Assert.Equal("Press here to buy", Shop.SelectedWeaponPTB.text);
		Assert.Equal(new[] { "FullStar", "FullStar", "FullStar", "FullStar", "EmptyStar" }, Stars(Shop.WeaponShop_DamageStars));
		p.Do("click ShopManager BuySelectedWeapon");
		Assert.Equal(600, Cash);
		Assert.Equal("You bought the Magnum!", Info);
		Assert.Equal(1, PlayerPrefs.GetInt("Weapon_3_Unlocked"));
		p.Do("wait 0.1");
		Assert.Contains("Magnum", Guns);
		Assert.False(Play.Open("RateGamePop"));
		p.Do("click ShopManager BuySelectedWeapon", "wait 0.1");
		Assert.Equal("You already own this weapon!", Info);
		Assert.Equal(600, Cash);
		Assert.Equal(2, Guns.Length);
		p.Do("click MainManager ShowWeaponShopMenu", "click ShopManager SelectWeapon 2");
		Assert.True(Shop.WeaponLocks[1].activeSelf && Shop.SelectedWeaponLock.activeSelf);
		Assert.Equal("", Shop.SelectedWeaponPTB.text);
		NoException(p);
	}

	// Rule: short cash sells nothing; weapons from 4 up ask for a rating until rated.
	[Fact]
	public void WeaponShopRefusesShortCashAndAsksForARatingUntilRated()
	{
		Play p = Play.Started().Do("click MainManager ShowWeaponShopMenu", "click ShopManager SelectWeapon 6", "click ShopManager BuySelectedWeapon");
		Assert.True(Play.Open("NotEnoughMoneyPop") && Play.Open("WeaponShopMenu"));
		Assert.False(Play.Player.Weapon_7_Unlocked);
		Play.Main.AddSoftCurrency(3000);
		p.Do("click MainManager CloseNotEnoughMoneyPOP", "click ShopManager SelectWeapon 4", "click ShopManager BuySelectedWeapon");
		Assert.Equal(1800, Cash);
		Assert.True(Play.Open("RateGamePop"));
		p.Do("click MainManager RateGameNow", "click MainManager CloseRateGamePop", "click ShopManager SelectWeapon 5", "click ShopManager BuySelectedWeapon");
		Assert.Contains("open URL: market://details?id=com.gangster.town", p.Log);
		Assert.Equal(200, Cash);
		Assert.True(Play.Player.Weapon_6_Unlocked);
		Assert.False(Play.Open("RateGamePop"));
		NoException(p);
	}

	// Job 15: after a mission, the lowest locked weapon at half price, bought in the offer.
	[Fact]
	public void WeaponOfferAfterAMissionSellsTheLowestLockedWeaponAtHalfPrice()
	{
		Play p = Play.Started();
		Play.Player.Weapon_2_Unlocked = true;
		Play.Main.AddSoftCurrency(300);
		p.Do("click Player StartMission_Package", "wait 0.1", "click Player QuitMission_Package");
		Assert.True(Play.Open("WeaponOfferPop"));
		Transform offer = Play.Main.WeaponOfferPop.transform;
		Assert.Equal("400", offer.Find("PriceOld").GetComponent<Text>().text);
		Assert.Equal("200", offer.Find("PriceNew").GetComponent<Text>().text);
		Assert.Equal("Magnum", offer.Find("WeaponImage").GetComponent<Image>().sprite.name);
		p.Do("click ShopManager BuyWeaponInOffer", "wait 0.1");
		Assert.Equal(100, Cash);
		Assert.True(Play.Player.Weapon_3_Unlocked);
		Assert.Contains("Magnum", Guns);
		Assert.False(Play.Open("WeaponOfferPop") || Shop.IsOffer);
		NoException(p);
	}

	// Job 18: asking for a pack pays nothing; each completed purchase pays its pack.
	[Fact]
	public void CurrencyPacksStayUnpaidUntilAPurchaseCompletes()
	{
		Play p = Play.Started().Do("click MainManager ShowSoftCurrencyShopMenu");
		for (int i = 1; i <= 6; i++)
			p.Do("click ShopManager BuySoftCurrencyPack " + i, "wait 0.1");
		Assert.Equal(0, Cash);
		Assert.Contains("purchase of com.gangster.softcurrency.50000 asked", p.Log);
		int[] packs = { 1000, 2000, 5000, 10000, 20000, 50000 };
		int total = 0;
		for (int i = 0; i < 6; i++)
		{
			Unibiller.CompletePurchaseForTest(Unibiller.AllPurchasableItems[i]);
			Assert.Equal(total += packs[i], Cash);
		}
		Assert.Equal(total, PlayerPrefs.GetInt("SoftCurrency"));
		Assert.False(Play.Open("SoftCurrencyShopMenu"));
		Assert.True(Play.Open("RateGamePop"));
		NoException(p);
	}
}
