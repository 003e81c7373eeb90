// Stand-in for Unity's UI InputField: holds the typed text.
namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text = "";
	}
}
