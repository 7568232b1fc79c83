using UnityEngine;

/// <summary>
/// The coin shop, opened from the header and from the kiss shop.
/// </summary>
public class CoinPurchaseUI : MonoBehaviour
{
}
