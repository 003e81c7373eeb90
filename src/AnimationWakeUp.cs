using UnityEngine;

/// <summary>
/// Plays the Animation of its object when the ball reaches it.
/// </summary>
public class AnimationWakeUp : MonoBehaviour
{
	public void OnWakeUp()
	{
		GetComponent<Animation>().Play();
	}

	public void StartAnim()
	{
		GetComponent<Animation>().Play();
	}

	public void StopAnim()
	{
		GetComponent<Animation>().Stop();
	}
}
