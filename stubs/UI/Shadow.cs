// Stand-in for Unity's UI Shadow effect: holds the shadow colour.
namespace UnityEngine.UI
{
	public class Shadow : MonoBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
