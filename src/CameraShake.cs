/*
 * Forwards a one-off shake to the EZCameraShake singleton with zero fade-in time.
 */
using EZCameraShake;
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public void ShakeOnce(float Magnitude, float Roughness, float FadeOutTime)
    {
        CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0, FadeOutTime);
    }
}
