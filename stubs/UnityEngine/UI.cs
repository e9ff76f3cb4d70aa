// Stand-in for the Unity engine's UI (UnityEngine.UI): Graphic with enabled and color, Image
// with a sprite, Text with its string. Plain holders; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
	}
}
