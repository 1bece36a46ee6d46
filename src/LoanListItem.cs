using UnityEngine;

/// <summary>
/// Redraws one amortization row from its attached Information whenever the row object is enabled
/// again.
/// </summary>
public class LoanListItem : MonoBehaviour {
	
	public UIButton balance;
	public UIButton interest;
	public UIButton period;
	public UIButton principal;
	
	void OnEnable(){
		UIListItemContainer item = gameObject.GetComponent<UIListItemContainer>();
		
		// A row that has just been created has no data yet, and AddCF fills in its labels itself.
		if (item.Data != null)
		{
			LoanAmortizationScript.Information info = (LoanAmortizationScript.Information)item.Data;
			period.Text = string.Empty+info.period;
			interest.Text = "$ "+ string.Format("{0:####0.##}", info.interest);
			principal.Text = "$ "+ string.Format("{0:####0.##}", info.principal);
			balance.Text = "$ "+ string.Format("{0:####0.##}", info.balance);
		}
	}
}
