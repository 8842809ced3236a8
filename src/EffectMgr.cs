using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Places the Resources/Effect prefabs. An effect that does not loop is removed after a short
/// life.
/// </summary>
public class EffectMgr
{
    private static EffectMgr instance;
    public static EffectMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectMgr();
            }
            return instance;
        }
    }

    /// <summary> Seconds a non-looping effect lives. </summary>
    private const float EffectLife = 1f;

    /// <summary>
    /// Under parent, at localPos in its space.
    /// </summary>
    public GameObject ShowEffectLocal(string name, GameObject parent, Vector3 localPos, bool isLoop)
    {
        GameObject effect = Gutil.InstanceGameObject("Effect/" + name, parent);
        effect.transform.localPosition = localPos;
        SetLife(effect, isLoop);
        return effect;
    }

    /// <summary>
    /// At the target's world position plus offset, beside the target (under its parent), so the
    /// effect outlives a target that is removed.
    /// </summary>
    public GameObject ShowEffect(string name, GameObject target, Vector3 offset, bool isLoop)
    {
        GameObject effect = Gutil.InstanceGameObject("Effect/" + name, target.transform.parent.gameObject);
        effect.transform.position = target.transform.position + offset;
        SetLife(effect, isLoop);
        return effect;
    }

    /// <summary>
    /// As ShowEffect, in the given colour: the blast of a ball that its caller removes right
    /// after.
    /// </summary>
    public GameObject ShowEffectOut(string name, GameObject target, Vector3 offset, Color color, bool isLoop)
    {
        GameObject effect = ShowEffect(name, target, offset, isLoop);
        ChangeEffectColor(color, effect);
        return effect;
    }

    /// <summary>
    /// Colours every active Image in the effect, its own included.
    /// </summary>
    public void ChangeEffectColor(Color color, GameObject effect)
    {
        Image[] images = effect.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = color;
        }
    }

    private void SetLife(GameObject effect, bool isLoop)
    {
        if (!isLoop)
        {
            Object.Destroy(effect, EffectLife);
        }
    }
}
