/*
 * Holds five camera settings; the constructor overwrites every field default with its arguments.
 */
using UnityEngine;

public class CameraData
{
    public float distance = 4.98f;
    public float mX = 180;
    public float mY = 15;
    public float mHeight = 2f;
    public float damping = 5.0f;

    public CameraData(float distance,float mX,float mY,float mHeight,float damping)
    {
        this.distance = distance;
        this.mX = mX;
        this.mY = mY;
        this.mHeight = mHeight;
        this.damping = damping;
    }
}
