using System;
using System.Collections;
using UnityEngine;
using Util;

/// <summary>
/// Shakes the main camera with Perlin noise when EventManager reports a player death.
/// </summary>
public class PerlinShake : MonoBehaviour
{
	[SerializeField] public bool test;
	[SerializeField] public float duration = 0.5f; // short & snappy
	[SerializeField] public float speed = 1.0f; // 1-3 seems nice
	[SerializeField] public float magnitude = 0.1f; // this is a usual value

	private Vector3 originalCamPos; // where the camera rests while a shake runs
	private bool shaking;

	void Start()
	{
		EventManager.Instance.onPlayerDeath += PlayShake;
	}

	void OnDestroy()
	{
		EventManager.Instance.onPlayerDeath -= PlayShake;
	}

	public void PlayShake() {
        // A new shake cancels one in progress and puts the camera back where it rested, so two
        // shakes never write the camera position at once and the new one starts from there.
        StopAllCoroutines();
        if (shaking) {
            Camera.main.transform.position = originalCamPos;
        }
        StartCoroutine("Shake");
	}

	void Update()
	{
		if (test) {
			test = false;
			PlayShake ();
		}
	}

	IEnumerator Shake()
	{
		float elapsed = 0f;

		originalCamPos = Camera.main.transform.position;
		shaking = true;
		// A random offset along the noise axis makes each shake follow a different path.
		float randomStart = UnityEngine.Random.Range(-1000.0f, 1000.0f);

		while (elapsed <  duration) {
			elapsed += Time.deltaTime;          
			float percentComplete = elapsed / duration;         
			// Full strength for the first half, then fading linearly to zero. At 75% complete the
			// damper is 0.5.
			float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);
			// map noise to [-1, 1]
			float alpha = randomStart + speed * percentComplete;

			float x = Noise.GetNoise(alpha, 0, 0) * 2.0f - 1.0f;
			float y = Noise.GetNoise(0, alpha, 0) * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			// x and y are offsets from the original position, which is restored at the end.
			Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			yield return null;
		}

        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }
}
