// A plain stand-in for Unity's engine: the UI elements that the scripts read and set.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class InputField : Behaviour
	{
		public string text = "";
	}
}
