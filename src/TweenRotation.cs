/*
 * Rotates localEulerAngles from begin toward end over costTime seconds, starting from Start since
 * timer begins at 0; with IsLoop it swings back and forth.
 */
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
    public float costTime = 1.0f;
    float timer = 0;
    public Vector3 begin;
    public Vector3 end;
    bool isRevert = false;
    public bool IsLoop;

    private void Start()
    {
        transform.localEulerAngles = begin;
    }
    void Update()
    {
        if (!isRevert)
        {
            timer += Time.deltaTime / costTime;
        }
        else
        {
            timer -= Time.deltaTime / costTime;
        }
        // Without looping, the rotation stops at end once timer passes 1.
        if (timer >= 1 && !IsLoop)
        {
            transform.localEulerAngles = end;
            return;
        }
        if (IsLoop)
        {
            if (timer >= 1)
            {
                isRevert = true;
            }
            if (timer <= 0)
            {
                isRevert = false;
            }
        }
        // Euler angles are interpolated per component, so 0 to 360 on z gives a full turn;
        // Vector3.Lerp clamps timer to 0..1.
        transform.localEulerAngles = Vector3.Lerp(begin, end, timer);
    }
}
