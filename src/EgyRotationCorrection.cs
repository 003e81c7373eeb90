/*
 * Resets this object's world rotation to identity every frame, keeping it upright.
 */
using UnityEngine;

public class EgyRotationCorrection : MonoBehaviour
{
    private void Update()
    {
        transform.rotation = Quaternion.identity;
    }
}
