// Stand-in for the minimap plug-in: the map follows a target, and each map item shows an icon for
// its object. The icons are kept in a list so the host can show them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class bl_MiniMap : MonoBehaviour
{
	/// <summary>The object the map is centred on (the player, or the car it drives).</summary>
	public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
	/// <summary>The item's icon on the map; null while it has none.</summary>
	public Graphic Graphic;

	static readonly List<bl_MiniMapItem> items = new List<bl_MiniMapItem>();

	/// <summary>Items that have an icon now, in the order their icons were made (destroyed ones, e.g. after Host.Reset, drop out).</summary>
	public static List<bl_MiniMapItem> ItemsWithIcons
	{
		get
		{
			items.RemoveAll(i => i == null || i.Graphic == null);
			return new List<bl_MiniMapItem>(items);
		}
	}

	/// <summary>Makes the icon (an Image) if the item has none.</summary>
	public void CreateIcon()
	{
		if (Graphic != null)
			return;
		GameObject icon = new GameObject(name + " Icon");
		Graphic = icon.AddComponent<Image>();
		items.Add(this);
	}

	/// <summary>Removes the icon from the map (at once or at the end of the frame: the same here).</summary>
	public void DestroyItem(bool immediate)
	{
		items.Remove(this);
		if (Graphic == null)
			return;
		Destroy(Graphic.gameObject);
		Graphic = null;
	}
}
