// Stand-in for Unity's UI HorizontalLayoutGroup: holds the spacing between children (no layout pass).
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : MonoBehaviour
	{
		public float spacing;
	}
}
