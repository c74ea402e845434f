// Stand-in for Unity's UI module (UnityEngine.UI): the two graphics that the scripts use, with
// nothing drawn.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}
