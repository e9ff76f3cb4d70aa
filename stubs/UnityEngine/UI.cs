// Stand-in for the Unity engine's UI (UnityEngine.UI): Graphic with enabled and color, Image
// with a sprite, Text with its string. Plain holders; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}
}
