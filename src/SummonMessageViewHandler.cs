/*
 * Holds inspector references to a normal and a premium consumption view and has no behaviour of
 * its own.
 */
using UnityEngine;

public class SummonMessageViewHandler : MonoBehaviour
{
	#region Inspector variables
	
	[SerializeField]
	private SummonConsumptionViewHandler viewNormal;
	
	[SerializeField]
	private SummonConsumptionViewHandler viewPremium;
	
	#endregion
	
}
