using UnityEngine;

/// <summary>
/// Handler for endless so we can reset position
/// </summary>
public class EnvironmentManager : MonoBehaviour {
    private Vector3 startPosition;          // Position when the scene starts

    private void Awake() {
        startPosition = transform.position;
    }

    /// <summary>
    /// Puts the environment back where it started
    /// </summary>
    public void ResetPosition() {
        transform.position = startPosition;
    }
}
