using UnityEngine;

/// <summary>
/// Transform helpers for the 2D scene.
/// </summary>
public static class TransformExtension
{
    /// <summary>
    /// Turns the transform about z so that its x axis points at the target.
    /// </summary>
    public static void LookAt2D(this Transform transform, Transform target)
    {
        transform.right = target.position - transform.position;
    }
}
