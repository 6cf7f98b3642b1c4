/// <summary>
/// The chance of one rarity as "one in m_ratioOneIsTo": 4 means one draw in four.
/// </summary>
[System.Serializable]
public class EquipmentChanceData
{
    public EquipmentRarity m_rarity;
    public int m_ratioOneIsTo;

    public EquipmentChanceData(EquipmentRarity rarity, int ratioOneIsTo)
    {
        m_rarity = rarity;
        m_ratioOneIsTo = ratioOneIsTo;
    }
}
