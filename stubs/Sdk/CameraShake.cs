// Stand-in for the CameraShake plugin: holds how many shakes were asked for (the camera does not move).
using UnityEngine;

namespace Thinksquirrel.CShake
{
	public class CameraShake : MonoBehaviour
	{
		public int shakeCount;

		public void Shake()
		{
			shakeCount++;
		}
	}
}
