/*
 * Base timed buff. StartBuff or ResetBuff arms it for duration seconds, and Update accumulates
 * tick while it is active. Once tick reaches timer, RemoveBuff unregisters it from the parent
 * BuffHandler and destroys the buff's GameObject; for example, duration 3 ends on the first frame
 * where tick is at least 3.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class BuffStats : MonoBehaviour
{
    public ElementType m_type;
    public int m_value;
    protected float timer = 0;
    protected float tick = 0;
    protected bool isActive = false;

    protected virtual void Update()
    {
        if (isActive)
        {
            tick += Time.deltaTime;
            if (timer <= tick)
            {
                RemoveBuff();
            }
        }
    }

    public virtual void StartBuff(float duration = 1)
    {
        isActive = true;
        timer = duration;
        tick = 0;
    }

    public virtual void ResetBuff(float duration = 1)
    {
        isActive = true;
        timer = duration;
        tick = 0;
    }

    public virtual void RemoveBuff()
    {
        // Requires a BuffHandler on this object or one of its parents.
        this.GetComponentInParent<BuffHandler>().RemoveBuffList(this);
        isActive = false;
        Destroy(this.gameObject);
    }
}
