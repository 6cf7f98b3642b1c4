using UnityEngine;

/// <summary>
/// A coin's look and worth per tier: SetObject shows the tier's model and sets its value. Before
/// any SetObject the coin is Bronze.
/// </summary>
public class CurrencyObject : MonoBehaviour
{
    /// <summary>
    /// One model and one value per CoinType, in its order: bronze, silver, gold.
    /// </summary>
    [SerializeField] private GameObject[] m_tierModels;
    [SerializeField] private float[] m_tierValues = { 1, 2, 3 };

    private CoinType m_coinType = CoinType.Bronze;

    public float Value { get { return m_tierValues[(int)m_coinType]; } }

    public void SetObject(CoinType coinType)
    {
        m_coinType = coinType;

        if (m_tierModels == null)
            return;

        for (int i = 0; i < m_tierModels.Length; i++)
        {
            if (m_tierModels[i] != null)
            {
                m_tierModels[i].SetActive(i == (int)coinType);
            }
        }
    }
}
