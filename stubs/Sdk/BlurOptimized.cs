// Stand-in for Unity's standard-assets blur image effect: holds its blur size (and enabled state).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 3f;
	}
}
