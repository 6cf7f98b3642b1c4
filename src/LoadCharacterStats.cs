/*
 * Fills a list of child text labels with the player's dash boost, move speed and maximum health
 * each time the object is enabled. The labels are collected once in Awake from this object's
 * children.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadCharacterStats : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI[] m_stats;

    private void OnEnable()
    {
        // Once the array is not empty, indices 0 to 3 are written directly, so at least four
        // children are needed and each of them must carry a text component.
        if(m_stats.Length > 0)
        {
            m_stats[0].text = "Level: N/A";
            m_stats[1].text = "Dash: " + Singleton<GameController>.Instance.Player.GetComponent<Movement>().DashBoost;
            m_stats[2].text = "Speed: " + Singleton<GameController>.Instance.Player.GetComponent<Movement>().MoveSpeed;
            m_stats[3].text = "Life: " + Singleton<GameController>.Instance.Player.GetComponent<Health>().Max;
        }
    }

    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the array is filled before it is read. Each
    /// index matches its child index, and a child without a text component leaves a null slot.
    /// </summary>
    private void Awake()
    {
        m_stats = new TextMeshProUGUI[transform.childCount];
        for(int i = 0;i<transform.childCount;i++)
        {
            if(transform.GetChild(i).GetComponent<TextMeshProUGUI>() != null)
            {
                m_stats.SetValue(transform.GetChild(i).GetComponent<TextMeshProUGUI>(), i);
            }
        }
    }

}
