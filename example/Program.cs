// The host: builds the scene, then runs the game from typed lines (see the README for the commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
	/// <summary>
	/// Printed for an unknown command, a wrong word count or a bad argument.
	/// </summary>
	const string Usage = "commands: key <KeyCode> | button <name> | hold <name> | release <name> | axis <name> <value> | click <object> <method> [argument] | wait <seconds> | show | quit";

	// Buttons pressed with `button`, released after the next frame.
	static readonly List<string> tapped = new List<string>();

	public static void Main()
	{
		// Invariant culture makes parsing and printing use '.' for decimals whatever the machine's
		// settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameScene.Build("playerprefs.txt");
		Run(Console.In);
	}

	/// <summary>Runs commands from the reader until quit, the end of input, or the game quits.</summary>
	public static void Run(TextReader input)
	{
		string line;
		// The loop ends on the game's quit flag, at the end of input (ReadLine returns null), or
		// when Command returns false.
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
			if (!Command(line))
				break;
	}

	/// <summary>Does one typed command; false on quit.</summary>
	public static bool Command(string line)
	{
		// Words split on spaces and tabs with empty entries dropped, so a blank line does nothing.
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		try
		{
			// The switch key joins the verb and the word count, so "axis Horizontal 0.5" becomes
			// "axis 3". A wrong count falls to the default and prints the usage, and verbs are
			// case-sensitive.
			switch (w[0] + " " + w.Length)
			{
				// The key name is matched ignoring case. An unknown name throws ArgumentException,
				// which the catch below turns into the usage text.
				case "key 2": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
				// The button goes down now and is remembered, so the next wait releases it after
				// one frame.
				case "button 2": CrossPlatformInputManager.SetButtonDown(w[1]); tapped.Add(w[1]); break;
				case "hold 2": Press(w[1], true); break;
				case "release 2": Press(w[1], false); break;
				case "axis 3": CrossPlatformInputManager.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
				case "click 3": case "click 4": Click(w[1], w[2], w.Length > 3 ? w[3] : null); break;
				case "wait 2": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "show 1": Show(); break;
				case "quit 1": return false;
				default: Host.Print(Usage); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
		{
			// Only parse, cast and argument errors are caught; any other exception leaves Command.
			Host.Print(Usage);
		}
		return true;
	}

	static void Wait(float seconds)
	{
		// One frame runs before tapped buttons are released, so a tap is held for exactly that
		// frame. "wait 1" at a delta time of 0.02 runs one frame and then 0.98 seconds; a wait no
		// longer than one frame, including "wait 0", runs that single frame only.
		Host.Frame();
		foreach (string name in tapped)
			CrossPlatformInputManager.SetButtonUp(name);
		tapped.Clear();
		if (seconds > Time.deltaTime)
			Host.Run(seconds - Time.deltaTime);
	}

	// The car pedals and arrows are the player's on-screen controls; anything else is a virtual button.
	static void Press(string name, bool down)
	{
		// A public Player field of this name holding an RCCUIController means a pedal or arrow, so
		// "hold Gas" presses that control. Any other name, such as Jump, becomes a virtual button.
		FieldInfo control = typeof(Player).GetField(name);
		if (control != null && control.FieldType == typeof(RCCUIController))
		{
			RCCUIController ui = (RCCUIController)control.GetValue(GameScene.Player.GetComponent<Player>());
			if (down) ui.OnPointerDown(); else ui.OnPointerUp();
		}
		else if (down)
			CrossPlatformInputManager.SetButtonDown(name);
		else
			CrossPlatformInputManager.SetButtonUp(name);
	}

	/// <summary>A scene object by name: active ones anywhere, inactive ones under the built roots.</summary>
	public static GameObject Find(string name)
	{
		// GameObject.Find sees active objects only. The fallback searches the built roots in Roots
		// order, skipping roots that compare equal to null.
		GameObject go = GameObject.Find(name);
		if (go != null)
			return go;
		foreach (GameObject root in GameScene.Roots)
		{
			Transform t = root != null ? Search(root.transform, name) : null;
			if (t != null)
				return t.gameObject;
		}
		return null;
	}

	/// <summary>
	/// A depth-first search that checks each node before its children and returns the first match.
	/// </summary>
	static Transform Search(Transform t, string name)
	{
		if (t.name == name)
			return t;
		foreach (Transform child in t)
		{
			Transform found = Search(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	// What a UI button's On Click does: calls the public method on whichever component has it.
	static void Click(string name, string method, string arg)
	{
		// Search stops at the first component, in GetComponents order, with a public method of
		// that name that fits. With an argument, the method needs at least one parameter and the
		// rest optional; without one, every parameter must be optional.
		GameObject go = Find(name);
		if (go == null)
		{
			Host.Print("no object " + name);
			return;
		}
		foreach (Component c in go.GetComponents<Component>())
		{
			MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= (arg == null ? 0 : 1)
				&& x.GetParameters().Skip(arg == null ? 0 : 1).All(p => p.IsOptional));
			if (m == null)
				continue;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = i == 0 && arg != null ? Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) : Type.Missing;
			try
			{
				// An IEnumerator result is started as a coroutine on the same component.
				// Exceptions thrown inside the method are printed rather than rethrown.
				object result = m.Invoke(c, BindingFlags.OptionalParamBinding, null, args, CultureInfo.InvariantCulture);
				if (result is IEnumerator routine)
					((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Host.PrintException(e.InnerException);
			}
			return;
		}
		Host.Print("no method " + method + " on " + name);
	}

	/// <summary>Prints the visible state: popups, HUD texts, health, cash, ammo, the minimap, the player.</summary>
	public static void Show()
	{
		Player player = GameScene.Player.GetComponent<Player>();
		MainManager mm = MainManager.instance;
		List<string> open = new List<string>();
		// Open means a direct child of the UI root that is active itself, not counting the four
		// always-present parts.
		foreach (Transform t in GameScene.UiRoot.transform)
			if (t.gameObject.activeSelf && t.name != "HUD" && t.name != "Controls" && t.name != "Decals" && t.name != "CrossHair")
				open.Add(t.name);
		Host.Print("popups: " + string.Join(", ", open));
		// What each open popup shows: its children's texts and images, and which others (locks) are on.
		foreach (string name in open)
		{
			List<string> parts = new List<string>();
			foreach (Transform c in GameScene.UiRoot.transform.Find(name))
			{
				Text text = c.GetComponent<Text>();
				Image image = c.GetComponent<Image>();
				// Hidden children and empty texts are skipped. A text shows its content, an image
				// its sprite name or "none", and any other child, such as a lock, shows "on".
				if (!c.gameObject.activeSelf || (text != null && string.IsNullOrEmpty(text.text)))
					continue;
				parts.Add(c.name + (text != null ? ": " + text.text : image != null ? ": " + (image.sprite != null ? image.sprite.name : "none") : " on"));
			}
			if (parts.Count > 0)
				Host.Print(name + ": " + string.Join(", ", parts));
		}
		// Without includeInactive only active HUD texts are listed.
		foreach (Text t in GameScene.UiRoot.transform.Find("HUD").GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(t.text))
				Host.Print("hud " + t.name + ": " + t.text);
		Host.Print("health: " + player.Health + "  armor: " + player.Armor + "  cash: " + mm.SoftCurrency);
		PlayerAtts atts = player.GetComponent<PlayerAtts>();
		// The drawn gun, or else the last one held.
		Transform gun = atts.cGun != null ? atts.cGun : atts.lastGun;
		if (gun != null)
		{
			GunAtt g = gun.GetComponent<GunAtt>();
			// The reserve is indexed by bulletStyle - 1, so a style-2 gun reads currentMagz[1].
			Host.Print("ammo: " + g.weaponName + " " + g.currentClipCapacity + "/" + g.maxClipCapacity + "  reserve: " + atts.currentMagz[g.bulletStyle - 1]
				+ (atts.cGun != null ? "  drawn" : ""));
		}
		Host.Print("guns: " + string.Join(", ", atts.Guns.Select(x => x.GetComponent<GunAtt>().weaponName))
			+ (GameObject.Find("Menu") != null ? "  (weapon menu open)" : ""));
		// Skip(1) drops Controls itself, which GetComponentsInChildren returns first; only active
		// controls are listed.
		Host.Print("controls: " + string.Join(", ", GameScene.UiRoot.transform.Find("Controls").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name)));
		Host.Print("map target: " + (player.MMap.m_Target != null ? player.MMap.m_Target.name : "none"));
		foreach (bl_MiniMapItem item in bl_MiniMapItem.ItemsWithIcons)
			Host.Print("map icon: " + item.name + " " + Pos(item.transform.position));
		if (player.PlayerCar != null)
			Host.Print("player car: " + player.PlayerCar.name + " " + Pos(player.PlayerCar.transform.position));
		// The name and position printed are those of MainManager's current player object. The
		// driving or player label comes from Player.IsDriving.
		GameObject me = mm.CurrentPlayerGameObject;
		SetupAndUserInput input = player.GetComponent<SetupAndUserInput>();
		Host.Print((player.IsDriving ? "driving " : "player ") + me.name + " " + Pos(me.transform.position)
			+ (input.Aiming ? "  aiming" : "") + (input.Locking != null ? " locked on " + input.Locking.name : "")
			+ (player.IsInShootout ? "  in gang war" : "") + (player.IsInRace ? "  in race" : "") + (player.IsInPackage ? "  in package mission" : ""));
	}

	/// <summary>
	/// One decimal with invariant formatting, so (12.34, 0, -3) prints as "(12.3, 0.0, -3.0)".
	/// </summary>
	static string Pos(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", p.x, p.y, p.z); }
}
