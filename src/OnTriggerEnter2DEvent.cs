/*
 * Forwards each 2D trigger entry on this object to the callback set by Init; before Init, entries
 * are ignored.
 */
using UnityEngine;
using System;

public class OnTriggerEnter2DEvent : MonoBehaviour {

    Action<Collider2D> m_CallBack;

    public void Init(Action<Collider2D> callBack)
    {
        this.m_CallBack = callBack;
    }

	void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_CallBack != null)
        {
            m_CallBack(collision);
        }
    }
}
