// Stand-in for Unity's UI Toggle: holds whether it is on.
namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}
}
