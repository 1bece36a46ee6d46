using UnityEngine;

/// <summary>
/// Solves the growing perpetuity present value from the rate, payment and growth fields, which are
/// entered as percentages, and writes the result back into the pv field.
/// </summary>
public class PerpetuityScript : MonoBehaviour {
	public MyTextField pv;
	public MyTextField iy;
	public MyTextField annuity;
	public MyTextField growth;
	
	private CalculatorParser calc;
	public UIPanelManager panelManager;
	public UIPanelBase tvmpanel;
	private float direction = 0f;
	
	private CalculatorParser calculator
	{
		get{
			if(calc == null) 
				calc = new CalculatorParser();
			return calc;
		}
	}
	
	/// <summary>
	/// For example, a payment of 100 at a 5% rate with 2% growth gives 100 / (0.05 - 0.02) =
	/// 3333.33. When the growth equals the rate, the payment is divided by the rate alone.
	/// </summary>
	private double calculatePV(){
		double iy = this.iy.doubleValue / 100;
		double growth = this.growth.doubleValue / 100;
		double pv = 0;
		if(growth != iy){
			pv = annuity.doubleValue / (iy - growth);
		}else{
			pv = annuity.doubleValue / iy;	
		}
		return pv;
}
	
	public void calcPV(){
		pv.Text = string.Format("{0:####0.##}", calculatePV());
	}
	
	public void Awake()
	{
		calculator.setDecimalFormat(2);
	}
}
