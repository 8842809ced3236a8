/*
 * Moves localPosition between begin and end over costTime seconds as timer runs from 0 to 1.
 * Play(true) or PlayerAwake runs from end to begin, and Play(false) runs from begin to end. The
 * optional callback runs once, on the frame after timer reaches 1.
 */
using UnityEngine;
using System;

public class TweenPosition : MonoBehaviour
{
    public float costTime = 1.0f;
    /// <summary>
    /// Starting at 1 keeps the object resting at begin until Play resets the timer.
    /// </summary>
    private float timer = 1.0f;
    public Vector3 begin;
    public Vector3 end;
    private bool isRevert = false;
    public bool IsLoop;
    private bool isMove = true;
    private Action m_CallBack;
    public bool PlayerAwake;

    private void Awake()
    {
        if(PlayerAwake)
        {
            Play();
        }
    }
    public void Play(bool state = true, Action callBack = null)
    {
        m_CallBack = callBack;
        if (state)
        {
            timer = 0;
            isRevert = false;
        }
        else
        {
            timer = 0;
            isRevert = true;
        }
    }
    private void Update()
    {
        if(!isRevert)
        {
            if(timer<1)
            {
                // Example: costTime 2 at 50 frames per second adds 0.01 per frame, so the move
                // takes 100 frames.
                timer += Time.deltaTime / costTime;
            }
            else
            {
                if(m_CallBack!= null)
                {
                    m_CallBack();
                    m_CallBack = null;
                }
            }
        }
        else
        {
            if(timer < 1)
            {
                timer += Time.deltaTime / costTime;
            }
            else
            {
                if(m_CallBack!= null)
                {
                    m_CallBack();
                    m_CallBack = null;
                }
            }
        }
        // Because timer is reset in the same frame it reaches 1, the callback branch is not
        // reached while IsLoop is set.
        if(IsLoop)
        {
            // Each end restarts timer at 0 the other way, so the object goes back and forth.
            if(timer >= 1.0f)
            {
                isRevert = !isRevert;
                timer = 0;
            }
        }
        transform.localPosition = isRevert ? Vector3.Lerp(begin, end, timer) : Vector3.Lerp(end, begin, timer);

    }

}
