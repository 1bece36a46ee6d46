/*
 * Builds a loan amortization schedule. The amount, rate, payments per year, years and a
 * compounding choice go into a CalculatorParser, which returns the payment. The code then walks
 * the balance down period by period and adds one list row for each period. Each row keeps an
 * Information object as its list data, so LoanListItem can redraw it when the row is re-enabled. A
 * commit on any input field, or a change in the compounding picker, reruns the whole calculation.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoanAmortizationScript : MonoBehaviour {
	
	public UIScrollList list;
	public GameObject itemObj;
	
	public MyTextField amountText;
	public MyTextField rateText;
	public MyTextField paymentsText;
	public MyTextField yearsText;
	public SpriteText paymentResult;
	public SpriteText interestResult;
	public UIButton compoundButton;

	public UIPanelManager panelManager;
	public UIPanelBase panel;
	
	private CalculatorParser calc;
	List<string> compounding = new List<string>();
	
	private CalculatorParser calculator
	{
		get{
			if(calc == null) 
				calc = new CalculatorParser();
			return calc;
		}
	}
	/// <summary>
	/// EscapeDataString encodes the spaces and newlines in the body so they survive inside the
	/// mailto URL.
	/// </summary>
	public void Email(){
		// The body is the schedule as the panel shows it, one row a line.
		string body = "Payment: "+paymentResult.Text+"\nTotal Interest: "+interestResult.Text+"\n";
		for(int i = 0; i < list.Count; i++){
			LoanListItem row = list.GetItem(i).gameObject.GetComponentInChildren<LoanListItem>();
			body += row.period.Text+"  "+row.interest.Text+"  "+row.principal.Text+"  "+row.balance.Text+"\n";
		}
		Application.OpenURL("mailto:?subject=Loan Amortization&body="+System.Uri.EscapeDataString(body));
	}
	
	public void ShowCompound(){
		// The closed delegate is set before the picker opens, and the current button text is
		// passed in as the starting choice.
		UIPicker.getInstance().SetClosedDelegate(UIPickerClosed);
		UIPicker.getInstance().ShowMe(compounding, compoundButton.Text);
	}
	
	public void UIPickerClosed(List<string> value){
		compoundButton.Text = value[0];
		Calculate();
	}
	
	/// <summary>
	/// The amount goes in as a negative PV, so that calculatePMT sees a loan received. Any button
	/// text outside the four picker strings leaves CY at 1.
	/// </summary>
	private void Calculate(){
		double balance = amountText.doubleValue;
		calculator.PV = -balance;
		calculator.IY = rateText.doubleValue;
		calculator.PY = paymentsText.doubleValue;
		calculator.CY = 1;
		if(compoundButton.Text == "Annual"){
			calculator.CY = 1;
		}else if(compoundButton.Text == "Semi-Annual"){
			calculator.CY = 2;
		}else if(compoundButton.Text == "Quarterly"){
			calculator.CY = 4;
		}else if(compoundButton.Text == "Monthly"){
			calculator.CY = 12;
		}
		// For example, 12 payments a year over 5 years gives N = 60 periods.
		calculator.N = calculator.PY * yearsText.doubleValue;
		double payment = calculator.calculatePMT();
		paymentResult.Text = "$ "+string.Format("{0:####0.##}", payment);
		// calculateEffectiveIR is called with the rate and both frequencies, and its result is
		// divided by PY to give the rate charged on each period's balance.
		double effectiveIR = calculator.calculateEffectiveIR(calculator.IY,calculator.PY,calculator.CY)/calculator.PY;
		double principal;
		double interestTotal = 0;
		
		list.ClearList(true);
		for(int i = 0; i < calculator.N; i++){
			double interest = effectiveIR * balance;
			// Formatting and then parsing rounds the interest to cents, so the total matches the
			// rows on screen. For example, 1000 at 0.01 gives interest 10. With a payment of 100
			// the principal is 90 and the balance becomes 910.
			interest = double.Parse(string.Format("{0:####0.##}", interest));
			interestTotal += interest;
			
			// The last period repays whatever balance is left, so the schedule ends at zero even
			// after rounding.
			if(i == calculator.N - 1){
				principal = balance;
			}else{
				principal = payment - interest;
			}
			balance -= principal;
			balance = double.Parse(string.Format("{0:####0.##}", balance));
			AddCF(i+1, interest, principal, balance);
		}
		interestResult.Text = "$ "+ string.Format("{0:####0.##}", interestTotal);
	}
	
	public void CalculateAmortization(MyTextField field){
		Calculate();
	}
	
	public void Reset(){
		list.ClearList(true);
	}
	/// <summary>
	/// Row data kept on each list item, so the text can be rebuilt from numbers rather than read
	/// back from the labels.
	/// </summary>
	public class Information {
		public int 		period;
		public double 	interest;
		public double	principal;
		public double 	balance;
		public Information(int period, double interest, double principal, double balance){
			this.period 	= period;
			this.interest 	= interest;
			this.balance 	= balance;
			this.principal	= principal;
		}
	}
	
	private void AddCF(int period, double interest, double principal, double balance)
	{
		IUIListObject listObject = list.CreateItem( itemObj );
		LoanListItem loanItem = listObject.gameObject.GetComponentInChildren<LoanListItem>();
		
		// The data is attached after CreateItem, so OnEnable in LoanListItem sees null for a new
		// row, and the labels below fill it in instead.
		listObject.Data = new Information(period, interest, principal, balance);

		if(loanItem != null)
		{
			loanItem.period.Text = string.Empty+period;
			loanItem.interest.Text = "$ "+ string.Format("{0:####0.##}", interest);
			loanItem.principal.Text = "$ "+ string.Format("{0:####0.##}", principal);
			loanItem.balance.Text = "$ "+ string.Format("{0:####0.##}", balance);
		}   
	}
	
	
	public void Awake()
	{
		// These strings must match the comparisons in Calculate exactly, or the compounding falls
		// back to 1.
		compounding.Add("Annual");
		compounding.Add("Semi-Annual");
		compounding.Add("Quarterly");
		compounding.Add("Monthly");
		calculator.setDecimalFormat(2);
		amountText.SetCommitDelegate(CalculateAmortization);
		rateText.SetCommitDelegate(CalculateAmortization);
		paymentsText.SetCommitDelegate(CalculateAmortization);
		yearsText.SetCommitDelegate(CalculateAmortization);
		
		ApplicationManager.AddResetDelegate(resetAll);
	}
	
	public void resetAll(){
		Reset();
		// After clearing the rows, the parent object of the panel is deactivated.
		transform.parent.gameObject.SetActiveRecursively(false);
	}
}
