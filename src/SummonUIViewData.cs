/*
 * Plain data for one summon offer. Segments compare its prices to show a sale and use its
 * timestamps for the event countdown.
 */
using UnityEngine;

public class SummonUIViewData
{
    public string textureName;
    public int normalPrice;
    public int currentPrice;
    public string summonDataType;
    public SummonType summonType;
    public SummonPaymentType paymentType;
    public bool isEventRunning;
    public string startTimestamp;
    public string endTimestamp;
}
