// Stand-in for the Unity engine's UI module: a text and an image that hold what is shown, with no canvas drawn.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}
}
