/*
 * Swings every trap to 100 degrees on Z over 0.1 seconds and back over 0.25, at most once between
 * the refreshes Update grants every 2 seconds; tickTimer starts at 0, so the first frame enables
 * activation. DeactivateTraps cancels tweens, destroys the traps and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapHandler : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_traps;

    private float tickTimer;
    private bool m_canActivate = true;
    private float tickActive = 2f;

    private void Start()
    {
    }

    private void Update()
    {
        tickTimer -= Time.deltaTime;
        if (0 >= tickTimer)
        {
            tickTimer = tickActive;
            m_canActivate = true;
        }
    }

    public void ActivateTraps()
    {
        if (m_canActivate)
        {
            m_canActivate = false;
            m_traps.ForEach(x => { LeanTween.rotateZ(x, 100, 0.1f).setOnComplete(
                ()=> { LeanTween.rotateZ(x, 0, 0.25f); }); });
        }
    }

    public void DeactivateTraps()
    {
        m_canActivate = false;
        m_traps.ForEach(x => { LeanTween.cancel(x); Destroy(x); });
        m_traps.Clear();
    }
}
