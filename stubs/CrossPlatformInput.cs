// Stand-in for the Standard Assets cross-platform input: virtual buttons and axes that the host's
// touch controls set and the game's scripts read.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();

		// The frame that runs next, as Time.frameCount reads during it.
		static int NextFrame { get { return Time.frameCount + 1; } }

		/// <summary>Presses the button: GetButtonDown sees it during the next frame only, GetButton until SetButtonUp.</summary>
		public static void SetButtonDown(string name)
		{
			held.Add(name);
			downFrame[name] = NextFrame;
		}

		/// <summary>Releases the button.</summary>
		public static void SetButtonUp(string name) { held.Remove(name); }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static bool GetButton(string name) { return held.Contains(name); }

		public static bool GetButtonDown(string name)
		{
			int frame;
			return downFrame.TryGetValue(name, out frame) && frame == Time.frameCount;
		}

		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		/// <summary>Releases every button and zeroes every axis (for a fresh scene).</summary>
		public static void Clear()
		{
			axes.Clear();
			held.Clear();
			downFrame.Clear();
		}
	}
}
