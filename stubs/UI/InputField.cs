// Stand-in for Unity's UI InputField: holds the typed text.
namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		private string typed = "";

		/// <summary>
		/// What typing sets (the host: click InputField set_text 0).
		/// </summary>
		public string text
		{
			get { return typed; }
			set { typed = value; }
		}
	}
}
