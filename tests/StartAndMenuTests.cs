// Start, save, menus, idle offer, hood zones, sound, screenshot and scene helpers, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartAndMenuTests
{
	static GameObject Find(string name) { return Program.Find(name); }

	static string LastAd(Play p) { return p.Log.Split('\n').Last(l => l.StartsWith("Ad: banner")).Trim(); }

	static void Goto(Play p, float x) { Play.Player.transform.position = new Vector3(x, 0, 0); p.Do("wait 1"); }

	static void NoException(Play p) { Assert.DoesNotContain("Exception: ", p.Log); }

	/// Job 1: loading screen, first save, starter weapon in the menu, car at its spawn, HUD, start popup, ads, minimap.
	[Fact]
	public void StartAGame()
	{
		Play p = new Play().Do("wait 0.5");
		Assert.True(Play.Open("LoadingScreen"));
		Assert.False(PlayerPrefs.HasKey("SoftCurrency"));
		p.Do("wait 2");
		Assert.True(Play.Open("StartGamePop"));
		Assert.Equal(new[] { 0, 1, 1 }, new[] { "SoftCurrency", "OwnedCar", "PlayerCarSkin" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("Colt", Play.Player.GetComponent<PlayerAtts>().Guns.Single().GetComponent<GunAtt>().weaponName);
		Assert.True(Find("MenuItem_1").activeSelf);
		Assert.Equal("Car_1_1(Clone)", Play.Player.PlayerCar.name);
		Assert.Equal(new Vector3(2, 0.5f, 0), Play.Player.PlayerCar.transform.position);
		Assert.Equal(("100", "0"), (Play.Main.PlayerHealthText.text, Play.Main.SoftCurrencyText.text));
		Assert.False(Play.Open("MiniMap"));
		p.Do("click MainManager PlayGameAfterClickStart", "wait 2");
		Assert.False(Play.Open("StartGamePop"));
		Assert.True(Play.Open("LoadingScreenBlack"));
		Assert.Contains("Ad: full-screen ad requested", p.Log);
		p.Do("wait 1.5");
		Assert.False(Play.Open("LoadingScreen") || Play.Open("LoadingScreenBlack"));
		Assert.True(Play.Open("MiniMap"));
		NoException(p);
	}

	/// Job 2: cash, car type and skin, a weapon unlock and a won hood survive a restart.
	[Fact]
	public void SaveAndLoad()
	{
		Play p = Play.Started();
		Play.Main.AddSoftCurrency(3000);
		p.Do("click ShopManager buyCar 02_02", "click ShopManager BuyWeapon 2", "click Hood_2 ChangeHoodControl 1", "wait 0.1");
		p = Play.Started(p.Prefs);
		Assert.Equal(3000 - 2000 - 400, Play.Main.SoftCurrency);
		Assert.Equal("600", Play.Main.SoftCurrencyText.text);
		Assert.Equal("Car_2_2(Clone)", Play.Player.PlayerCar.name);
		Assert.Equal(new[] { "Colt", "Magnum" }, Play.Player.GetComponent<PlayerAtts>().Guns.Select(g => g.GetComponent<GunAtt>().weaponName).OrderBy(n => n));
		Goto(p, 120);
		p.Do("click Player StartMission_Shootout");
		Assert.True(Play.Open("OwnGangPop"));
		Assert.False(Play.Player.IsInShootout);
		NoException(p);
	}

	/// SaveManager: a save without the cash key is a first start (defaults written over stray keys); with it, the save is loaded.
	[Fact]
	public void FirstSaveVersusLoad()
	{
		foreach (bool saved in new[] { false, true })
		{
			Play p = new Play();
			if (saved)
				PlayerPrefs.SetInt("SoftCurrency", 250);
			PlayerPrefs.SetInt("OwnedCar", 3);
			PlayerPrefs.SetInt("PlayerCarSkin", 0);
			PlayerPrefs.SetInt("Weapon_7_Unlocked", 1);
			p.Do("wait 2.5");
			Assert.Equal(saved ? 250 : 0, Play.Main.SoftCurrency);
			Assert.Equal(saved ? "Car_3(Clone)" : "Car_1_1(Clone)", Play.Player.PlayerCar.name);
			Assert.Equal(saved ? 2 : 1, Play.Player.GetComponent<PlayerAtts>().Guns.Count);
			Assert.Equal(saved ? 1 : 0, PlayerPrefs.GetInt("Weapon_7_Unlocked"));
			NoException(p);
		}
	}

	/// HoodControl.ChangeHoodControl: owner 1 is team 1, 2 and above team 2, saved under HoodSave_<name>.
	[Fact]
	public void HoodTeamMappingAndSavedOwner()
	{
		Play p = Play.Started();
		AiCombat[] gangsters = GameScene.Hoods[1].GetComponentsInChildren<AiCombat>();
		foreach ((int owner, int team) in new[] { (1, 1), (2, 2), (3, 2) })
		{
			p.Do("click Hood_2 ChangeHoodControl " + owner);
			Assert.All(gangsters, g => Assert.Equal((owner, team), (g.HoodArea, g.HoodTeam)));
			Assert.Equal(owner, PlayerPrefs.GetInt("HoodSave_Hood_2"));
		}
		NoException(p);
	}

	/// Job 19: missions menu hides minimap and banner, Escape closes it, a running mission gets its quit popup, close game quits.
	[Fact]
	public void MenusAndPopups()
	{
		Play p = Play.Started().Do("click MainManager ShowMissionsMenu");
		Assert.True(Play.Open("MissionsMenu") && Play.Main.Paused);
		Assert.False(Play.Open("MiniMap"));
		Assert.Equal("Ad: banner hidden", LastAd(p));
		p.Do("key Escape", "wait 0.1");
		Assert.False(Play.Open("MissionsMenu") || Play.Main.Paused);
		Assert.True(Play.Open("MiniMap"));
		Assert.Equal("Ad: banner shown", LastAd(p));
		p.Do("click Player StartMission_Race", "wait 0.1", "click MainManager CloseAllMenus", "click MainManager ShowMissionsMenu");
		Assert.True(Play.Open("QuitRaceMissionPop"));
		Assert.False(Play.Open("MissionsMenu"));
		p.Do("click MainManager ShowCloseGamePop", "click MainManager CloseGame");
		Assert.True(Host.QuitRequested);
		NoException(p);
	}

	/// MainManager.OneMenuBack: Escape from each sub-shop opens the shop; the minimap stays hidden behind it; Escape again closes all.
	[Fact]
	public void EscapeGoesOneMenuBackFromASubShop()
	{
		Play p = Play.Started();
		foreach (string shop in new[] { "WeaponShopMenu", "SoftCurrencyShopMenu", "CarShopMenu" })
		{
			p.Do("click MainManager Show" + shop, "key Escape", "wait 0.1");
			Assert.False(Play.Open(shop));
			Assert.True(Play.Open("ShopMenu"));
		}
		p.Do("click MainManager ShowAdsThroughOnClick", "wait 3.1");
		Assert.False(Play.Open("MiniMap"));
		p.Do("key Escape", "wait 0.1");
		Assert.False(Play.Open("ShopMenu") || Play.Main.Paused);
		Assert.True(Play.Open("MiniMap"));
		NoException(p);
	}

	/// Rate game: a car of type 2 asks; Rate Now saves AskForRating and opens the store page once; later buys don't ask.
	[Fact]
	public void RateGamePrompt()
	{
		Play p = Play.Started();
		Play.Main.AddSoftCurrency(8000);
		p.Do("click ShopManager buyCar 02_01");
		Assert.True(Play.Open("RateGamePop"));
		p.Do("click MainManager RateGameNow", "click MainManager CloseRateGamePop");
		Assert.Single(p.Log.Split('\n'), l => l.Trim() == "open URL: market://details?id=com.gangster.town");
		p = Play.Started(p.Prefs);
		Assert.Equal(1, PlayerPrefs.GetInt("AskForRating"));
		p.Do("click ShopManager buyCar 03_01");
		Assert.Equal("Car_3_1(Clone)", Play.Player.PlayerCar.name);
		Assert.False(Play.Open("RateGamePop"));
		NoException(p);
	}

	/// Job 20: 120 s without a mission asks for a shootout outside hood 1, not inside it.
	[Fact]
	public void IdleOffer()
	{
		Play p = Play.Started().Do("wait 115");
		Assert.False(Play.Open("AskForShootoutPop"));
		Goto(p, 120);
		p.Do("wait 119");
		Assert.True(Play.Open("AskForShootoutPop") && Play.Main.Paused);
		NoException(p);
	}

	/// Job 21: middle hoods switch on under 130 units from the player and off at 130 or more.
	[Fact]
	public void HoodZones()
	{
		Play p = Play.Started();
		GameObject hood2 = GameScene.Hoods[1], hood3 = GameScene.Hoods[2];
		Assert.True(hood2.activeSelf && hood3.activeSelf);
		Goto(p, -10);
		Assert.False(hood2.activeSelf);
		Assert.True(hood3.activeSelf);
		Goto(p, -9);
		Assert.True(hood2.activeSelf);
		Goto(p, 250);
		Assert.False(hood2.activeSelf || hood3.activeSelf);
		Goto(p, 0);
		Assert.True(hood2.activeSelf && hood3.activeSelf);
		NoException(p);
	}

	/// Job 22: each Play… call sounds its clip; the music switch cycles songs 2, 3, 4, silence, 1.
	[Fact]
	public void Sound()
	{
		Play p = Play.Started();
		Func<string, string> norm = s => s.Replace("_", "").Replace("Sound", "");
		foreach (var m in typeof(SoundManager).GetMethods().Where(m => m.Name.StartsWith("Play") && m.Name != "PlayMusic"))
		{
			p.Do("click SoundManager " + m.Name);
			string last = p.Log.TrimEnd().Split('\n').Last().Trim();
			Assert.StartsWith("sound: ", last);
			Assert.Equal(norm(m.Name.Substring(m.Name.StartsWith("Player") ? 6 : 4)), norm(last.Substring(7)));
		}
		AudioSource music = Find("SoundManager").GetComponents<AudioSource>()[2];
		foreach (string song in new[] { "Music2", "Music3", "Music4", null, "Music" })
		{
			int mark = p.Log.Length;
			p.Do("click SoundManager MusicSwitch");
			Assert.Equal(song == null ? "" : "sound: " + song, p.Log.Substring(mark).Split('\n').FirstOrDefault(l => l.StartsWith("sound"))?.Trim() ?? "");
			Assert.Equal(song != null, music.isPlaying);
		}
		NoException(p);
	}

	/// Job 24: F9 writes screenshotN.png, skipping names that exist.
	[Fact]
	public void Screenshot()
	{
		string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
		try
		{
			Directory.SetCurrentDirectory(dir);
			File.WriteAllText("screenshot1.png", "mine");
			Play p = new Play().Do("key F9", "wait 0.1", "key F9", "wait 0.1");
			Assert.Equal("mine", File.ReadAllText("screenshot1.png"));
			Assert.True(File.Exists("screenshot2.png") && File.Exists("screenshot3.png"));
			Assert.Contains("screenshot: screenshot3.png", p.Log);
		}
		finally
		{
			Directory.SetCurrentDirectory(old);
			Directory.Delete(dir, true);
		}
	}

	/// Job 27: impacts move away and free up after their delay, sounds destroy themselves, markers spin, the bystander hides or turns at random.
	[Fact]
	public void SceneHelpers()
	{
		Play p = Play.Started();
		Play.Main.SpawnPooledImpactEffect(new Vector3(5, 1, 5), new Vector3(5, 1, 0), 1);
		GameObject fx = Play.Main.ImpactArray_1[0];
		GameObject shot = UnityEngine.Object.Instantiate(GameScene.WeaponPrefabs[1].GetComponent<GunAtt>().sounds.dry);
		p.Do("wait 0.9");
		Assert.Equal(new Vector3(5, 1, 5), fx.transform.position);
		Assert.True(shot != null);
		p.Do("wait 0.2");
		Assert.Equal(new Vector3(5, -499, 5), fx.transform.position);
		Assert.False(fx.GetComponent<MoveAfterSeconds>().enabled);
		Assert.True(shot == null);

		p.Do("click Player StartMission_Package", "wait 0.5");
		Transform suitcase = Find("PackagePlaces").GetComponent<PackageEvent>().spawnedItem.transform;
		float yaw = suitcase.eulerAngles.y;
		p.Do("wait 0.2");
		Assert.Equal(10, Mathf.DeltaAngle(yaw, suitcase.eulerAngles.y), 3);
		Play.Player.transform.position = suitcase.position;
		p.Do("wait 0.1");
		Transform marker = Find("Destination(Clone)").transform.Find("Marker");
		float roll = marker.eulerAngles.z;
		p.Do("wait 0.2");
		Assert.Equal(10, Mathf.DeltaAngle(roll, marker.eulerAngles.z), 3);
		NoException(p);

		var seen = Enumerable.Range(1, 12).Select(seed =>
		{
			new Play();
			UnityEngine.Random.InitState(seed);
			GameObject b = Find("Bystander");
			Program.Command("wait 0.02");
			return b.activeSelf ? b.transform.eulerAngles.y : -1;
		}).ToList();
		Assert.Contains(-1, seen);
		Assert.True(seen.Where(y => y >= 0).Distinct().Count() > 1);
		Assert.All(seen, y => Assert.Equal(Math.Round(y), y, 3));
	}

	/// Pools: ragdolls are reused in turn over five slots, impacts over ten slots per type.
	[Fact]
	public void PoolWrapAround()
	{
		Play p = Play.Started();
		MainManager m = Play.Main;
		GameObject[] dolls = Enumerable.Range(0, 6).Select(i => m.SpawnPooledRagDoll()).ToArray();
		Assert.Equal(m.RagdollArray.Append(m.RagdollArray[0]), dolls);
		for (int i = 0; i <= 10; i++)
			m.SpawnPooledImpactEffect(new Vector3(i, 0, 50), Vector3.zero, 4);
		m.SpawnPooledImpactEffect(new Vector3(0, 0, 60), Vector3.zero, 9);
		Assert.Equal(new Vector3(10, 0, 50), m.ImpactArray_4[0].transform.position);
		Assert.Equal(Enumerable.Range(1, 9).Select(i => (float)i), m.ImpactArray_4.Skip(1).Select(f => f.transform.position.x));
		Assert.Equal(new Vector3(0, 0, 60), m.ImpactArray_9[0].transform.position);
		NoException(p);
	}

	/// Job 27: OnEnableSet0 on a gangster's ArrowTarget zeroes its x and z when the gang war shows it.
	[Fact]
	public void ZeroedAxesOnEnable()
	{
		Play p = Play.Started();
		Transform arrow = Find("Gangster_2_1").transform.Find("ArrowTarget");
		arrow.localPosition = new Vector3(1, 2.5f, 1);
		Goto(p, 120);
		p.Do("click Player StartMission_Shootout");
		Assert.True(arrow.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, 2.5f, 0), arrow.localPosition);
	}
}
