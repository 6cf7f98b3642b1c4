using System;
using UnityEngine;

/// <summary>
/// A seashell on the minigame lanes: tells its tile when it is picked up (ItemPickUp) and spins
/// once DelayRotate's wait is over.
/// </summary>
public class MinigameSeaShell : SeaShell
{
    [SerializeField] private Vector3 m_rotateSpeed = new Vector3(0, 180, 0);

    private bool m_isRotating;
    private float m_rotateDelay;

    public event Action ItemPickUp;

    protected override void Update()
    {
        base.Update();

        if (!m_isRotating)
            return;

        if (m_rotateDelay > 0)
        {
            m_rotateDelay -= Time.deltaTime;
            return;
        }

        transform.Rotate(m_rotateSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Starts spinning after delay seconds; shells started together spin in step.
    /// </summary>
    public void DelayRotate(float delay)
    {
        m_rotateDelay = delay;
        m_isRotating = true;
    }

    public override void Pickup(GameObject picker)
    {
        if (picker.GetComponent<Player>())
        {
            base.Pickup(picker);
            ItemPickUp?.Invoke();
        }
    }
}
