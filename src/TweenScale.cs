/*
 * Scales the object from begin to end over costTime seconds and back again; IsLoop repeats this,
 * and Play or PlayerAwake restarts it at begin.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour {

    public float costTime = 1.0f;
    /// <summary>
    /// Without IsLoop, timer starting at 1 makes the first frame set end even without Play. The
    /// scale then eases back to begin and stays there as timer keeps falling.
    /// </summary>
    private float timer = 1.0f;
    public Vector3 begin = Vector3.one;
    public Vector3 end = Vector3.one;
    private bool isRevert = false;
    public bool IsLoop;
    public bool PlayerAwake;

    private void Awake()
    {
        if(PlayerAwake)
        {
            Play();
        }
    }
    public void Play()
    {
        timer = 0;
        isRevert = false;
    }
    void Update () {
        if (!isRevert)
        {
            timer += Time.deltaTime / costTime;
        }
        else
        {
            timer -= Time.deltaTime / costTime;
        }
        // Without looping, reaching 1 sets the end scale and flips the direction, so the scale
        // then eases back toward begin.
        if (timer >= 1 && !IsLoop)
        {
            isRevert = true;
            transform.localScale = end;
            return;
        }
        if(IsLoop)
        {
            if(timer >= 1.0f)
            {
                isRevert = true;
            }
            if(timer <= 0)
            {
                isRevert = false;
            }
        }

        transform.localScale = Vector3.Lerp(begin, end, timer); 
    }
}
