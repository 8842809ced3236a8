/*
 * A trigger zone that shoves enemies and items entering it. Floor zones zero the vertical velocity
 * and push upward: enemies get m_Force times their size, along with a camera shake and a cloud
 * effect, while items get 2.3 times the force plus 980 upward. Other zones zero the horizontal
 * velocity and apply m_Force unscaled.
 */
using UnityEngine;
public class EnemyPush : MonoBehaviour
{
    /// <summary>
    /// 是否是落地爆炸
    /// </summary>
    public bool m_IsFloorPush = false;
    /// <summary>
    /// Multiplied by m_EnemySize for enemies on a floor push, so larger balls bounce harder.
    /// </summary>
    public Vector2 m_Force;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Enemy"){
            EnemyItem monsterItem = collision.GetComponent<EnemyItem>();
            Rigidbody2D RB = collision.GetComponent<Rigidbody2D>();
            if (m_IsFloorPush)
            {
                RB.velocity = new Vector2(RB.velocity.x, 0);
                RB.AddForce(m_Force * monsterItem.m_EnemySize);
                // Shake strength grows with level: level 2 gives 1.25*3 = 3.75.
                Singleton.Instance.m_GameMgr.m_CameraShake.ShakeOnce(2,1.25f*(monsterItem.m_EnemyLevel+1),2);
                EffectMgr.Instance.ShowEffect("Cloud",collision.gameObject,new Vector3(0,-50*(monsterItem.m_EnemyLevel+1),0),false);
            }else
            {
                RB.velocity = new Vector2(0, RB.velocity.y);
                RB.AddForce(m_Force);
            }
        }
        if(collision.tag == "Item"){
            Rigidbody2D RB = collision.GetComponent<Rigidbody2D>();
            if (m_IsFloorPush)
            {
                RB.velocity = new Vector2(RB.velocity.x, 0);
                RB.AddForce((m_Force *2.3f + new Vector2(0,980)));
            }else
            {
                RB.velocity = new Vector2(0, RB.velocity.y);
                RB.AddForce(m_Force);
            }
        }
    }
}
