using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A button in level content that the ball presses by entering it.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public UnityEvent onBallEnter = new UnityEvent();

	public void OnBallEnter()
	{
		onBallEnter.Invoke();
	}
}
