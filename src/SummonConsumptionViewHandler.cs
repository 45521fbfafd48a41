/*
 * Base view that switches between a sufficient-funds control group and an insufficient-funds
 * control group, and shows a stock count on a button label. OnEnable and SetMultiSummon are
 * virtual so derived views can hook in. This class only stores isMultiSummon.
 */
using UnityEngine;

public class SummonConsumptionViewHandler : MonoBehaviour
{
	protected bool isMultiSummon;
    #region Inspector variables
    [SerializeField]private GameObject controlSufficient;
	[SerializeField]private GameObject controlInsufficient;
    [SerializeField]private UILabel btnStockCount;
	#endregion
	
	protected virtual void OnEnable()
	{
	}

	/// <summary>
	/// Both helpers set the two groups to opposite states, so exactly one group is visible after
	/// either call.
	/// </summary>
	protected void ShowSufficientControls()
	{
		controlSufficient.gameObject.SetActive(true);
		controlInsufficient.gameObject.SetActive(false);
	}
	
	protected void ShowInsufficientControls()
	{
		controlSufficient.gameObject.SetActive(false);
		controlInsufficient.gameObject.SetActive(true);
	}
	
	protected void UpdateStockCount(int count)
	{
		btnStockCount.text = count.ToString();
	}
	
  	protected void UpdateStockCount(string text)
	{
		btnStockCount.text = text;
	}
	
	public virtual void SetMultiSummon(bool status)
	{
		isMultiSummon = status;
	}
}
