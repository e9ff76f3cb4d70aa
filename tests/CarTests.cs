// Cars, selling, traffic, the car shop and the ammo refill, and the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTests
{
	static AiManager Ai(string name) { return Program.Find(name).GetComponent<AiManager>(); }

	static int Piles() { return Object.FindObjectsOfType<Transform>().Count(t => t.name == "dollarPile(Clone)"); }

	static GameObject Driven { get { return Play.Main.CurrentPlayerGameObject; } }

	static void Place(GameObject go, float x, float y, float z, float yaw)
	{
		go.transform.position = new Vector3(x, y, z);
		go.transform.eulerAngles = new Vector3(0, yaw, 0);
	}

	static void NoException(Play p) { Assert.DoesNotContain("Exception", p.Log); }

	/// <summary>Job 6: enter the start car, drive and steer it with the pedals and arrows, exit beside it.</summary>
	[Fact]
	public void EnterDriveAndExitTheStartCar()
	{
		Play p = Play.Started();
		GameObject car = Play.Player.PlayerCar;
		p.Do("click Player EnterClosestCar", "hold Gas", "hold SteerLeft", "wait 1.5", "release Gas", "release SteerLeft");
		Assert.True(Play.Player.IsDriving);
		Assert.Same(car, Driven);
		Assert.Contains("map target: " + car.name, p.Show());
		Assert.True(car.transform.position.x > 4);
		Assert.InRange(car.transform.eulerAngles.y, 0, 85);
		p.Do("click Player EnterClosestCar", "wait 0.5");
		Vector3 me = Play.Player.transform.position, at = car.transform.position;
		Assert.False(Play.Player.IsDriving);
		Assert.Same(Play.Player.gameObject, Driven);
		Assert.InRange(Vector3.Distance(new Vector3(me.x, 0, me.z), new Vector3(at.x, 0, at.z)), 1.9f, 2.1f);
		Assert.Contains("controls: WalkingControls", p.Show());
		NoException(p);
	}

	/// <summary>Job 7: a taken car driven into the dealer opens the sell popup with its price; selling pays it.</summary>
	[Fact]
	public void SellATakenCarAtTheDealer()
	{
		Play p = Play.Started();
		Play.Player.transform.position = new Vector3(-6, 0, 2);
		p.Do("click Player EnterClosestCar");
		GameObject car = Driven;
		Place(car, 21, 0.5f, 4.5f, 90);
		p.Do("hold Gas", "wait 1.5", "release Gas");
		Assert.True(Play.Open("sellCarPop"));
		Assert.Equal("300", GameScene.UiRoot.transform.Find("sellCarPop/Price").GetComponent<Text>().text);
		p.Do("click CarDealer SellCar", "wait 0.1");
		Assert.False(Play.Open("sellCarPop"));
		Assert.Equal(300, Play.Main.SoftCurrency);
		Assert.False(Play.Player.IsDriving);
		Assert.True(car == null);
		Assert.Empty(Play.Main.PlayerCars);
		NoException(p);
	}

	/// <summary>Rule: the start car opens the sell popup too, but selling it pays nothing and keeps it.</summary>
	[Fact]
	public void TheStartCarIsNotSold()
	{
		Play p = Play.Started();
		GameObject car = Play.Player.PlayerCar;
		p.Do("click Player EnterClosestCar");
		Place(car, 21, 0.5f, 4.5f, 90);
		p.Do("hold Gas", "wait 1.5", "release Gas");
		Assert.True(Play.Open("sellCarPop"));
		p.Do("click CarDealer SellCar", "wait 0.1");
		Assert.Equal(0, Play.Main.SoftCurrency);
		Assert.True(Play.Player.IsDriving);
		Assert.True(car != null && car == Play.Player.PlayerCar);
		NoException(p);
	}

	/// <summary>Job 8: a traffic car drives its lane and turns at the corner waypoint; a pedestrian walks the sidewalk.</summary>
	[Fact]
	public void TrafficFollowsItsWaypoints()
	{
		Play p = Play.Started();
		AiManager car = Ai("TrafficCar_3"), walker = Ai("Pedestrian_1");
		float walkerX = walker.transform.position.x;
		p.Do("wait 6");
		Assert.InRange(car.transform.position.x, -42, -38);
		Assert.True(car.transform.position.z < 6);
		Assert.InRange(car.transform.eulerAngles.y, 170, 190);
		Assert.True(walker.transform.position.x > walkerX + 5);
		Assert.True(walker.GetComponentInChildren<Animation>().IsPlaying("walk"));
		NoException(p);
	}

	/// <summary>Job 16: buying "TT_SS" takes the price, respawns the player car as that type and skin and saves; the same car again is already owned.</summary>
	[Fact]
	public void BuyACarInTheShop()
	{
		Play p = Play.Started();
		GameObject old = Play.Player.PlayerCar;
		Play.Main.AddSoftCurrency(2500);
		p.Do("click ShopManager buyCar 02_01", "wait 0.1");
		Assert.Equal(500, Play.Main.SoftCurrency);
		Assert.True(old == null);
		Assert.Equal("Car_2_1(Clone)", Play.Player.PlayerCar.name);
		Assert.Equal(new Vector3(2, 0.5f, 0), Play.Player.PlayerCar.transform.position);
		Assert.Equal(2, PlayerPrefs.GetInt("OwnedCar"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerCarSkin"));
		Assert.Contains("hud InfoText: You bought a new Car!", p.Show());
		p.Do("click ShopManager buyCar 02_01", "wait 0.1");
		Assert.Equal(500, Play.Main.SoftCurrency);
		Assert.Contains("hud InfoText: You already own this car!", p.Show());
		NoException(p);
	}

	/// <summary>Rule: the owned check is on type and skin (another skin of the owned type is sold), and too little cash shows the not-enough-money popup and changes nothing.</summary>
	[Fact]
	public void BuyCarChecksSkinAndCash()
	{
		Play p = Play.Started();
		p.Do("click ShopManager buyCar 01_02", "wait 0.1");
		Assert.True(Play.Open("NotEnoughMoneyPop"));
		Assert.Equal("Car_1_1(Clone)", Play.Player.PlayerCar.name);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerCarSkin"));
		Play.Main.AddSoftCurrency(500);
		p.Do("click MainManager CloseAllMenus", "click ShopManager buyCar 01_02", "wait 0.1");
		Assert.Equal(0, Play.Main.SoftCurrency);
		Assert.Equal("Car_1_2(Clone)", Play.Player.PlayerCar.name);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerCarSkin"));
		NoException(p);
	}

	/// <summary>Job 17: an ammo refill costs 100 and drops a full box at the player, who picks it up; without the cash it is refused.</summary>
	[Fact]
	public void BuyAnAmmoRefill()
	{
		Play p = Play.Started();
		Play.Player.GetComponent<PlayerAtts>().currentMagz[0] = 10;
		Play.Main.AddSoftCurrency(100);
		p.Do("click ShopManager BuyAmmoRefill", "wait 0.1");
		Assert.Equal(0, Play.Main.SoftCurrency);
		Assert.Equal(100, Play.Player.GetComponent<PlayerAtts>().currentMagz[0]);
		Assert.Contains("sound: AmmoPickup", p.Log);
		Assert.Contains("hud MagzText: 100", p.Show());
		p.Do("click ShopManager BuyAmmoRefill", "wait 0.1");
		Assert.True(Play.Open("NotEnoughMoneyPop"));
		Assert.Single(p.Log.Split('\n'), l => l.Contains("Spawning: AmmoBox"));
		NoException(p);
	}

	/// <summary>Rule: the start car within 3 wins over a nearer traffic car; a wrecked, hidden or distant traffic car is skipped; a taken car is entered again as owned, not copied again.</summary>
	[Fact]
	public void EnterClosestCarFilters()
	{
		Play p = Play.Started();
		AiManager parked = Ai("ParkedCar");
		Place(parked.gameObject, -1, 0, -2.5f, 90);
		Play.Player.transform.position = new Vector3(0, 0, -1);
		p.Do("click Player EnterClosestCar");
		Assert.Same(Play.Player.PlayerCar, Driven);
		Assert.Empty(Play.Main.PlayerCars);
		p.Do("click Player EnterClosestCar", "wait 0.1");

		Place(parked.gameObject, -6, 0, 0, 90);
		Play.Player.transform.position = new Vector3(-6, 0, 3.5f);
		p.Do("click Player EnterClosestCar");
		Play.Player.transform.position = new Vector3(-6, 0, 2);
		parked.HealthOrVehicleArmor = 0;
		p.Do("click Player EnterClosestCar");
		parked.HealthOrVehicleArmor = 2;
		parked.gameObject.SetActive(false);
		p.Do("click Player EnterClosestCar");
		Assert.False(Play.Player.IsDriving);
		Assert.DoesNotContain("ai car", p.Log);

		parked.gameObject.SetActive(true);
		p.Do("click Player EnterClosestCar", "wait 0.1");
		GameObject taken = Driven;
		Assert.Equal("Car_3(Clone)", taken.name);
		Assert.True(parked == null);
		p.Do("click Player EnterClosestCar", "click Player EnterClosestCar");
		Assert.Same(taken, Driven);
		Assert.Contains("Playercar", p.Log);
		Assert.Single(Play.Main.PlayerCars);
		NoException(p);
	}

	/// <summary>Rule: a third taken car destroys the oldest one; two are kept.</summary>
	[Fact]
	public void AtMostTwoTakenCarsAreKept()
	{
		Play p = Play.Started();
		GameObject[] taken = new GameObject[3];
		string[] names = { "ParkedCar", "TrafficCar_1", "TrafficCar_3" };
		for (int i = 0; i < 3; i++)
		{
			Vector3 at = Ai(names[i]).transform.position;
			Play.Player.transform.position = new Vector3(at.x, 0, at.z > 0 ? at.z - 2 : at.z + 2);
			p.Do("click Player EnterClosestCar");
			taken[i] = Driven;
			p.Do("click Player EnterClosestCar", "wait 0.1");
		}
		Assert.True(taken[0] == null);
		Assert.Equal(new[] { taken[1], taken[2] }, Play.Main.PlayerCars);
		Assert.All(Play.Main.PlayerCars, c => Assert.True(c != null));

		// The older kept car, entered again from the list, is the one stopped and left.
		Play.Player.transform.position = taken[1].transform.position + new Vector3(0, 0, 2);
		p.Do("click Player EnterClosestCar", "click Player EnterClosestCar", "wait 0.1");
		Assert.False(taken[1].GetComponent<RCCCarControllerV2>().enabled);
		Assert.InRange(Vector3.Distance(Play.Player.transform.position, taken[1].transform.position), 1.9f, 2.2f);
		NoException(p);
	}

	/// <summary>Rule: a traffic car running into the player's parked car honks, smokes, brakes and stays crashed.</summary>
	[Fact]
	public void TrafficCarCrashesIntoAParkedCar()
	{
		Play p = Play.Started();
		AiManager car = Ai("TrafficCar_1");
		Place(Play.Player.PlayerCar, car.transform.position.x + 8, 0.5f, -8, 0);
		p.Do("wait 3");
		Assert.True(car.CrashedOrStopped);
		Assert.Equal(0, car.CurrentSpeed);
		Assert.True(car.EngineSmokeParticles.activeSelf);
		Assert.False(car.EngineFireParticles.activeSelf);
		Assert.Contains("sound: CarHonk", p.Log);
		float x = car.transform.position.x;
		p.Do("wait 1");
		Assert.Equal(x, car.transform.position.x);
		NoException(p);
	}

	/// <summary>Rule: a pedestrian stopped by the player and shot down drops one cash pile, however many shots follow (seeded: the aim drifts).</summary>
	[Fact]
	public void AShotPedestrianDropsCashOnce()
	{
		Play p = new Play();
		Random.InitState(1);
		p.Do("wait 2.5", "click MainManager PlayGameAfterClickStart", "wait 3.5", "axis HorizontalLook -1", "wait 1.8", "axis HorizontalLook 0");
		AiManager walker = Ai("Pedestrian_1");
		Play.Player.transform.position = walker.transform.position + new Vector3(3, 0, 0);
		p.Do("wait 1.5");
		Play.Player.transform.position = walker.transform.position + new Vector3(1.8f, 0, 0);
		p.Do("button Aim", "wait 0.3", "hold Fire", "wait 2", "release Fire", "wait 0.1");
		Assert.True(walker.CrashedOrStopped);
		Assert.True(walker.HealthOrVehicleArmor <= 0);
		Assert.False(walker.CollidersHolder.activeSelf);
		Assert.Equal(1, Piles());
		NoException(p);
	}

	/// <summary>Rule: a fast car knocks a pedestrian down (no cash), one walking into a standing car just idles, and any car hit runs a gangster over.</summary>
	[Fact]
	public void CarsKnockPedestriansDownAndRunGangstersOver()
	{
		Play p = Play.Started();
		GameObject car = Play.Player.PlayerCar;
		AiManager slow = Ai("Pedestrian_1"), fast = Ai("Pedestrian_2");
		Place(car, slow.transform.position.x + 3, 0.5f, 12, 90);
		p.Do("wait 1.5");
		Assert.True(slow.ParkedOrIdle);
		Assert.False(slow.CrashedOrStopped);

		Play.Player.transform.position = car.transform.position + new Vector3(0, 0, -2);
		p.Do("click Player EnterClosestCar");
		Place(car, fast.transform.position.x, 0.5f, 19.4f, 180);
		p.Do("hold Gas", "wait 0.8", "release Gas", "hold Brake", "wait 1", "release Brake");
		Assert.True(fast.CrashedOrStopped);
		Assert.Contains(fast.GetComponentsInChildren<Animation>(true), a => a.IsPlaying("death backward") || a.IsPlaying("death forward"));
		Assert.Equal(0, Piles());

		AiCombat gangster = Program.Find("Gangster_1_3").GetComponent<AiCombat>();
		Vector3 g = gangster.transform.position;
		Place(car, g.x, 0.5f, g.z - 12, 0);
		p.Do("wait 4.2", "hold Gas", "wait 2", "release Gas", "wait 0.1");
		Assert.True(gangster.Dead);
		Assert.Equal(1, Piles());

		// Far away, the downed pedestrian switches off and stands up again, upright.
		Place(car, fast.transform.position.x, 0.5f, -300, 0);
		p.Do("wait 1");
		Assert.False(fast.CrashedOrStopped);
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, fast.GetComponent<Rigidbody>().constraints);
		NoException(p);
	}
}
