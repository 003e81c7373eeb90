// Stand-in for Unity's UI Text: holds the shown string and its colour.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
