// Stand-in for the Android vibrator bridge (AndroidMoble): a vibration is only logged.
using UnityEngine;

/// <summary>
/// The phone's vibrator.
/// </summary>
public class AndroidMoble
{
    public void Shake(long milliseconds, int amplitude)
    {
        Debug.Log("AndroidMoble: vibrate " + milliseconds + " ms, amplitude " + amplitude);
    }
}
