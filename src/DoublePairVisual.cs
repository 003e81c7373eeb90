/*
 * Adds two transforms that spin about Z at separate speeds, scaled by frame time.
 */
using UnityEngine;

public class DoublePairVisual : DefaultVisual
{
    [SerializeField] private Transform leftTr;
    [SerializeField] private Transform rightRt;
    /// <summary>
    /// Speeds are in degrees per second; DoublePairs calls this every Update.
    /// </summary>
    public void Rotate(float _leftSpeed, float _rightSpeed)
    {
        leftTr.Rotate(0, 0, _leftSpeed * Time.deltaTime);
        rightRt.Rotate(0, 0, _rightSpeed * Time.deltaTime);
    }
}
