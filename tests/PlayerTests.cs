// Walking, weapons, ammo, death and revive, cash pickups and cover, played through the host.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the player's features the way the host does and checks what the host shows back. Each test
/// starts a fresh scene on a new save through Play.Started, types commands with Do, and reads the
/// results through the static helpers below. Because Play.Player follows the latest scene, the
/// helpers always look at the game the current test built. Some tests set fields directly
/// (positions, health, reserves, clip counts) before waiting, so the game reacts to a prepared
/// case. Most tests end by checking that nothing logged an Exception.
/// </summary>
public class PlayerTests
{
	/// <summary>
	/// Looked up again on every use, so it follows the player of whichever scene the latest Play
	/// built.
	/// </summary>
	static PlayerAtts Atts { get { return Play.Player.GetComponent<PlayerAtts>(); } }
	/// <summary>
	/// The GunAtt of whatever Atts.cGun points to now, so its value changes after every weapon
	/// switch.
	/// </summary>
	static GunAtt Gun { get { return Atts.cGun.GetComponent<GunAtt>(); } }
	/// <summary>
	/// Reads the Text under HUD/ on the UI root; a missing child fails with a null reference, not
	/// an assertion.
	/// </summary>
	static string Hud(string text) { return GameScene.UiRoot.transform.Find("HUD/" + text).GetComponent<Text>().text; }
	static Vector3 Pos { get { return Play.Player.transform.position; } }
	static GameObject Find(string name) { return GameObject.Find(name); }

	/// <summary>
	/// Passes only when the distance is strictly below within, which defaults to 0.2 units; the
	/// message prints both vectors.
	/// </summary>
	static void Near(Vector3 want, Vector3 got, float within = 0.2f)
	{
		Assert.True(Vector3.Distance(want, got) < within, "want " + want + ", got " + got);
	}

	/// <summary>Job 3: walking follows the camera, look orbits it, aiming zooms and locks on, an alarmed gangster patrols.</summary>
	[Fact]
	public void WalkAndLook()
	{
		// One second of forward input from the origin ends at z 3, about 3 units per second; the
		// 0.1 s wait after releasing the axis lets the motion stop before Pos is read.
		Play p = Play.Started().Do("axis VerticalMove 1", "wait 1", "axis VerticalMove 0", "wait 0.1");
		Near(new Vector3(0, 0, 3), Pos);
		// A single 0.02 s look input of 90 turns the view to yaw 90; the following second lets the
		// camera settle 4 units behind the new facing and 2 units up.
		p.Do("axis HorizontalLook 90", "wait 0.02", "axis HorizontalLook 0", "wait 1");
		Assert.Equal(90, Camera.main.transform.eulerAngles.y, 0);
		Near(Pos + new Vector3(-4, 2, 0), Camera.main.transform.position);
		// The same input now walks along +x, from (0,0,3) to (3,0,3), showing that walking follows
		// the camera.
		p.Do("axis VerticalMove 1", "wait 1", "axis VerticalMove 0", "wait 0.1");
		Near(new Vector3(3, 0, 3), Pos);

		// The pedestrian is placed 8 units straight ahead along the view, so aiming can pick it as
		// the lock target.
		Find("Pedestrian_2").transform.position = Pos + new Vector3(8, 0, 0);
		p.Do("button Aim", "wait 1");
		Assert.True(Camera.main.fieldOfView < 40);
		Assert.Equal("Pedestrian_2", Play.Player.GetComponent<SetupAndUserInput>().Locking.name);
		Transform locked = Find("Pedestrian_2").transform, view = Camera.main.transform;
		// Raising the locked target checks that the view keeps tracking it: a dot above 0.999
		// means the aim at a point 1 unit above it is off by less than about 2.6 degrees.
		locked.position += new Vector3(0, 4, 0);
		p.Do("wait 1");
		Assert.True(Vector3.Dot(view.forward, (locked.position + Vector3.up - view.position).normalized) > 0.999f);

		GameObject g = Find("Gangster_2_2");
		Play.Player.transform.position = g.transform.position + new Vector3(0, 0, 20);
		g.GetComponent<AiCombat>().CombatMode(Play.Player.transform);
		// Waits up to 5 s in 0.1 s steps until the gangster's Animator is enabled, before its
		// travel is measured.
		for (int i = 0; i < 50 && !g.GetComponent<Animator>().enabled; i++)
			p.Do("wait 0.1");
		Vector3 start = g.transform.position;
		p.Do("wait 4");
		// Precision 0 compares rounded to whole units: about 7 units after 4 s, about 9 units by 6
		// s, then no movement for 3 more seconds.
		Assert.Equal(7.2f, Vector3.Distance(start, g.transform.position), 0);
		p.Do("wait 2");
		Vector3 stop = g.transform.position;
		p.Do("wait 3");
		Assert.Equal(9f, Vector3.Distance(start, stop), 0);
		Assert.Equal(stop, g.transform.position);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Job 4: pick up, switch by menu, keys and cycling, aim, fire into a pedestrian behind, reload with R.</summary>
	[Fact]
	public void Weapons()
	{
		// Spawn index 4 gives the Mp5, which shows up as menu item 2.
		Play p = Play.Started().Do("click Player SpawnWeapon 4", "wait 0.1");
		Assert.Equal("You picked up: Mp5", Hud("InfoText"));
		Assert.True(Find("HUD").transform.Find("Menu/MenuItem_2").gameObject.activeSelf);
		p.Do("button SwitchWeapon", "wait 0.1");
		Assert.NotNull(Find("Menu"));
		p.Do("click MenuItem_2 SwitchWeapon", "wait 0.1");
		Assert.Equal("Mp5", Gun.weaponName);
		Assert.Equal("30/100", Hud("ClipText") + "/" + Hud("MagzText"));
		Assert.Equal("Mp5", Find("HudWeaponImage").GetComponent<Image>().sprite.name);
		// Alpha1 draws the Colt; Alpha2 then SwitchWeaponNow wraps back to the Colt when only two
		// guns are held.
		p.Do("key Alpha1", "wait 0.1");
		Assert.Equal("Colt", Gun.weaponName);
		p.Do("key Alpha2", "wait 0.1", "click Player SwitchWeaponNow", "wait 0.1");
		Assert.Equal("Colt", Gun.weaponName);
		// Draws the Mp5 again, so the shot below uses it: Mp5Shot is logged and the clip drops
		// from 30 to 29.
		p.Do("key Alpha2", "wait 0.1");

		// A close shot to the south, the view turned from the starting north: the player turns with it.
		p.Do("axis HorizontalLook 180", "wait 0.02", "axis HorizontalLook 0", "wait 1");
		GameObject ped = Find("Pedestrian_1");
		// Three units south and facing south, so the shot hits the pedestrian from behind.
		ped.transform.position = new Vector3(-0.25f, 0, -3);
		ped.transform.rotation = Quaternion.Euler(0, 180, 0);
		p.Do("button Aim", "wait 0.1");
		Assert.True(Play.Player.AimingControls.activeSelf);
		Assert.False(Play.Player.JumpControl.activeSelf);
		// Stored so the test can see the aim target move after the shot.
		Vector3 aim = Atts.target.localPosition;
		p.Do("button Fire", "wait 0.1");
		Assert.Equal("29", Hud("ClipText"));
		Assert.NotEqual(aim, Atts.target.localPosition);
		Assert.Equal(1, ped.GetComponent<AiManager>().HealthOrVehicleArmor);
		// The type-4 impact lands in slot 0, within 0.6 units of a point 0.8 above the pedestrian.
		Near(ped.transform.position + new Vector3(0, 0.8f, 0), Play.Main.ImpactArray_4[0].transform.position, 0.6f);
		Assert.Contains("sound: Mp5Shot", p.Log);
		Assert.Contains("sound: BodyHit", p.Log);
		p.Do("key R", "wait 0.1");
		// One round goes back into the clip: 29+1 = 30, and the reserve goes 100-1 = 99.
		Assert.Equal("30/99", Hud("ClipText") + "/" + Hud("MagzText"));
		Assert.Contains("sound: Reloading", p.Log);
		p.Do("button Aim", "wait 0.1");
		Assert.False(Play.Player.AimingControls.activeSelf);
		Assert.True(Play.Player.JumpControl.activeSelf);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Job 5: a killed gangster's ammo drop adds its magazines to the reserve.</summary>
	[Fact]
	public void Ammo()
	{
		Play p = Play.Started();
		GameObject g = Find("Gangster_2_1");
		// Three units from the gangster, so its drop is not collected until the player walks back
		// onto it.
		Play.Player.transform.position = g.transform.position + new Vector3(0, 0, 3);
		Atts.currentMagz = new[] { 50, 50, 50 };
		g.GetComponent<AiCombat>().Damage(100);
		p.Do("wait 0.1");
		Assert.Equal(new[] { 50, 50, 50 }, Atts.currentMagz);
		p.Do("axis VerticalMove -1", "wait 0.5", "axis VerticalMove 0", "wait 0.1");
		// Only slot 0 grows, by 10 (50 to 60), and the box is destroyed after pickup.
		Assert.Equal(new[] { 60, 50, 50 }, Atts.currentMagz);
		Assert.Equal("60", Hud("MagzText"));
		Assert.Contains("sound: AmmoPickup", p.Log);
		Assert.Null(Find("AmmoBox(Clone)"));
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Job 13: a gangster's shot kills, retreat offers to quit the race, a revive costs 100.</summary>
	[Fact]
	public void DeathAndRevive()
	{
		// A race is running, so retreating after death leads to the quit-race popup.
		Play p = Play.Started().Do("click Player StartMission_Race", "wait 0.1", "click MainManager CloseAllMenus", "wait 0.1");
		GameObject g = Find("Gangster_2_2");
		Play.Player.transform.position = g.transform.position + new Vector3(0, 0, 5);
		// With health 1, the gangster's first hit kills.
		Play.Player.Health = 1;
		g.GetComponent<AiCombat>().CombatMode(Play.Player.transform);
		// Waits up to 10 s in 0.1 s steps for the death popup.
		for (int i = 0; i < 100 && !Play.Open("PlayerDiedPop"); i++)
			p.Do("wait 0.1");
		Assert.True(Play.Open("PlayerDiedPop"));
		Assert.Equal("0", Hud("PlayerHealthText"));
		Assert.Contains("sound: Death", p.Log);
		p.Do("click Player ReviveRetreat", "wait 0.1");
		Assert.True(Play.Open("QuitRaceMissionPop"));
		// 250 minus the revive cost of 100 leaves 150; the revive restores health 100 and
		// unpauses.
		Play.Main.AddSoftCurrency(250);
		p.Do("click Player ReviveCharacter");
		Assert.False(Play.Open("PlayerDiedPop"));
		Assert.Equal("100", Hud("PlayerHealthText"));
		Assert.Equal(150, Play.Main.SoftCurrency);
		Assert.False(Play.Main.Paused);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Job 23: walking over a dollar pile pays 5-9 once.</summary>
	[Fact]
	public void CashPickup()
	{
		Play p = Play.Started();
		// The pile sits 1.5 units ahead, inside the 3 units that one second of walking covers.
		Object.Instantiate(GameScene.DollarPilePrefab).transform.position = new Vector3(0, 0.5f, 1.5f);
		p.Do("axis VerticalMove 1", "wait 1", "axis VerticalMove 0", "wait 0.1");
		int cash = Play.Main.SoftCurrency;
		// A fresh save starts with 0 cash, so all of it comes from the pile.
		Assert.InRange(cash, 5, 9);
		Assert.Equal("" + cash, Hud("SoftCurrencyText"));
		Assert.Equal("you found some money! Found: " + cash, Hud("InfoText"));
		Assert.Contains("sound: EarnedMoney", p.Log);
		Assert.Null(Find("dollarPile(Clone)"));
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Job 26: inside the cover trigger the player gets its spline and mode and crouches; leaving ends the crouch.</summary>
	[Fact]
	public void CoverTrigger()
	{
		Play p = Play.Started();
		GameObject cover = Find("Cover");
		// The mode is changed before the player enters, so the test can see the trigger copy its
		// mode to the player.
		cover.GetComponent<ToCover>().splineMode = (SplineMode)2;
		Play.Player.transform.position = new Vector3(15, 0, 2);
		p.Do("axis VerticalMove 1", "wait 0.8");
		Assert.Same(cover.transform.Find("Spline1").GetComponent<BezierSpline>(), Atts.spline1);
		Assert.Equal((SplineMode)2, Atts.splineMode);
		Assert.True(Atts.autoCrouch);
		// Another second carries the player out of the trigger, which ends the crouch.
		p.Do("wait 1", "axis VerticalMove 0", "wait 0.1");
		Assert.False(Atts.autoCrouch);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>ReloadDone: a short reserve empties into the clip, an empty reserve adds nothing, a full clip takes nothing.</summary>
	[Fact]
	public void ReloadArithmetic()
	{
		Play p = Play.Started().Do("key Alpha1", "wait 0.1");
		// Each case lists clip and reserve before, then clip and reserve after. For example {2,5}:
		// 10 are needed to fill 12, but only 5 are held, so the result is 7/0.
		int[][] cases = { new[] { 2, 5, 7, 0 }, new[] { 4, 0, 4, 0 }, new[] { 12, 50, 12, 50 } };
		foreach (int[] c in cases)
		{
			Gun.currentClipCapacity = c[0];
			Atts.currentMagz[0] = c[1];
			p.Do("key R", "wait 0.1");
			Assert.Equal(c[2] + "/" + c[3], Hud("ClipText") + "/" + Hud("MagzText"));
			Assert.Equal(c[2], Gun.currentClipCapacity);
			Assert.Equal(c[3], Atts.currentMagz[0]);
		}
	}

	/// <summary>SwitchWeaponNow cycles and wraps; a number key past the last gun draws nothing and clears its flag.</summary>
	[Fact]
	public void WeaponCycling()
	{
		Play p = Play.Started().Do("click Player SpawnWeapon 4", "wait 0.1", "click Player SpawnWeapon 7", "wait 0.1");
		var guns = Atts.Guns;
		Assert.Equal(3, guns.Count);
		// Each switch steps to the next index and wraps from 2 back to 0.
		foreach (int i in new[] { 2, 0, 1, 2 })
		{
			p.Do("click Player SwitchWeaponNow", "wait 0.1");
			Assert.Same(guns[i].transform, Atts.cGun);
		}
		// With three guns, Alpha5 has no slot: the drawn gun stays and Item5Down is cleared.
		p.Do("key Alpha5", "wait 0.1");
		Assert.Same(guns[2].transform, Atts.cGun);
		Assert.False(Play.Player.GetComponent<SetupAndUserInput>().Item5Down);
		p.Do("key Alpha1", "wait 0.1");
		Assert.Same(guns[0].transform, Atts.cGun);
		// Switching away deactivates the gun object that was drawn before.
		Assert.False(guns[2].activeSelf);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>A revive needs 100: with 99 the not-enough-money popup opens and the player stays dead; with 100 it revives.</summary>
	[Fact]
	public void ReviveCost()
	{
		Play p = Play.Started();
		// The popup is shown directly on a dead player, with no fight.
		Play.Player.Health = 0;
		Play.Main.ShowPlayerDiedPop();
		// One short of the 100 that a revive costs.
		Play.Main.AddSoftCurrency(99);
		p.Do("click Player ReviveCharacter", "wait 0.1");
		Assert.True(Play.Open("NotEnoughMoneyPop"));
		Assert.True(Play.Open("PlayerDiedPop"));
		Assert.Equal(0, Play.Player.Health);
		Assert.Equal(99, Play.Main.SoftCurrency);
		Play.Main.AddSoftCurrency(1);
		// The popup is closed before retrying; exactly 100 revives and leaves 0.
		p.Do("click MainManager CloseNotEnoughMoneyPOP", "click Player ReviveCharacter", "wait 0.1");
		Assert.False(Play.Open("PlayerDiedPop"));
		Assert.Equal(100, Play.Player.Health);
		Assert.Equal(0, Play.Main.SoftCurrency);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>An ammo box fills the reserve only up to maxMagz.</summary>
	[Fact]
	public void AmmoBoxCapsAtMax()
	{
		Play p = Play.Started();
		// Slots start below, one short of, and at the cap; every slot ends at 100.
		Atts.currentMagz = new[] { 10, 99, 100 };
		p.Do("click Player SpawnAmmoBox", "wait 0.1");
		Assert.Equal(new[] { 100, 100, 100 }, Atts.currentMagz);
		Assert.DoesNotContain("Exception", p.Log);
	}

	/// <summary>Firing an empty clip clicks dry and reloads from the reserve.</summary>
	[Fact]
	public void EmptyClipClicksDry()
	{
		Play p = Play.Started().Do("key Alpha1", "wait 0.1", "button Aim", "wait 0.1");
		// The first Fire on an empty clip clicks dry instead of firing, then reloads 12 from the
		// reserve of 100, leaving 88.
		Gun.currentClipCapacity = 0;
		p.Do("button Fire", "wait 0.1");
		Assert.Contains("sound: Dry", p.Log);
		Assert.DoesNotContain("sound: ColtShot", p.Log);
		Assert.Contains("sound: Reloading", p.Log);
		Assert.Equal("12/88", Hud("ClipText") + "/" + Hud("MagzText"));
		Assert.DoesNotContain("Exception", p.Log);
	}
}
