// Stand-in for Unity's UI module (part of the engine stand-in, see UnityEngine.cs): an image keeps its
// place, a text its string; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Transform rectTransform { get { return transform; } }
	}

	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}
