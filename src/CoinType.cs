/// <summary>
/// The seashell coin's tier, set by the difficulty (ItemMgr.SetCoinColor).
/// </summary>
public enum CoinType { Bronze, Silver, Gold }
