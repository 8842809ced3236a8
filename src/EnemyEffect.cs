using UnityEngine;

/// <summary>
/// The extra burst a ball leaves on skin 1005: coloured, then gone after a short life.
/// </summary>
public class EnemyEffect : MonoBehaviour
{
    /// <summary> Seconds the burst lives. </summary>
    private const float Life = 1f;

    public void Init(Color color)
    {
        EffectMgr.Instance.ChangeEffectColor(color, gameObject);
        Destroy(gameObject, Life);
    }
}
