// Stand-in for Unity's UI Image: holds its sprite and fill amount.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}
}
