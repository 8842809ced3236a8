using UnityEngine;

/// <summary>
/// Lives on the main menu object so the menu can remove itself once its move-out is played.
/// </summary>
public class MainUI : MonoBehaviour
{
    public void CloseMain(float seconds)
    {
        Destroy(gameObject, seconds);
    }
}
