// Stand-in for Unity's UI Button: holds whether it can be pressed.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}
}
