// A plain stand-in for Unity's engine: the UI elements that the scripts read and set.
namespace UnityEngine.UI
{
	public class Graphic : Component
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class InputField : Component
	{
		[SerializeField] string wartosc = "";
		/// <summary>The Text that shows the field's value.</summary>
		public Text textComponent;
		public string text
		{
			get => wartosc;
			set { wartosc = value; if (textComponent) textComponent.text = value; }
		}
	}
}
