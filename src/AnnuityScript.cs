/*
 * Computes a growing annuity's present value, number of payments or payment from on-screen fields,
 * with the compounding frequency chosen from a picker and a begin/end switch slider. The private
 * calculate helpers read every field again on each call and share getperiods as the per-period
 * divisor, while the public calc methods format their results back into the fields. The switch is
 * animated by MoveSlider rescheduling itself through Invoke, and the moving flag blocks new input
 * until the knob reaches 0 or 1. Awake fills the picker list, so it must run before ShowCompound.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnuityScript : MonoBehaviour {
	
	private CalculatorParser calc;
	
	public  MyTextField pv;
	public  MyTextField fv;
	public  MyTextField iy;
	public  MyTextField annuity;
	public  MyTextField growth;
	public  MyTextField n;
	public  UISlider bgnSwitch;
	public  UIButton compoundButton;
	
	public UIPanelManager panelManager;
	public UIPanelBase tvmpanel;
	
	List<string> compounding = new List<string>();
	
	/// <summary>
	/// Created on first access; in this class it is only used to set two decimal places in Awake.
	/// </summary>
	CalculatorParser calculator { 
		get {
			if(calc==null){
				calc = new CalculatorParser();
			}
			return calc;
		}
	}
	
	float direction;
	UISlider slider = null;
	bool moving = false;
	/// <summary>
	/// Moves the knob 0.1 every 0.02 seconds, and the clamp makes the last step land exactly on an
	/// end, which stops the rescheduling; from 0.65 moving up it goes 0.75, 0.85, 0.95, then 1.0.
	/// </summary>
	void MoveSlider(){
		float next = Mathf.Clamp(slider.Value+direction,0,1);
		slider.Value = next;
		if(next!=0.0f && next!=1.0f){
			Invoke("MoveSlider",0.02f);
		} else {
			moving = false;
		}
	}
	/// <summary>
	/// Releasing the knob snaps it to the nearer end, while a tap sends it to the opposite end
	/// after 0.1 seconds; both cast the target to UIScrollKnob to reach its slider.
	/// </summary>
	void sliderDelegate(ref POINTER_INFO ptr){
		if(moving) return;
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE||
		    ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF){			
				slider = ((UIScrollKnob)ptr.targetObj).GetSlider();
				direction = slider.Value>0.5f ? 0.1f : -0.1f;
				moving = true;
				Invoke("MoveSlider",0.02f);
		} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			slider = ((UIScrollKnob)ptr.targetObj).GetSlider();
			direction = slider.Value>0.5f ? -0.1f : 0.1f;
			moving = true;
			Invoke("MoveSlider",0.1f);
		}
	}
	public void ShowCompound(){
		UIPicker.getInstance().SetClosedDelegate(UIPickerClosed);
		UIPicker.getInstance().ShowMe(compounding,compoundButton.Text);
	}
	public void UIPickerClosed(List<string> value){
		compoundButton.Text = value[0];
	}
	
	/// <summary>
	/// Any other text, including "Monthly", gives 12 periods per year.
	/// </summary>
	double getperiods(){
		if(compoundButton.Text=="Annual") return 1.0;
		else if(compoundButton.Text=="Semi-Annual") return 2.0;
		else if(compoundButton.Text=="Quarterly") return 4.0;
		else return 12.0;
	}
	
	/// <summary>
	/// Uses the growing-annuity factor (1 - ((1+g/p)/(1+i/p))^n) / ((i-g)/p); with i 12%, g 0, p 12
	/// and n 12 the factor is about 11.255, so a payment of 100 gives about 1125.51.
	/// </summary>
	double calculatePV(){
		double inty = iy.doubleValue/100.0;
		double grow = growth.doubleValue/100.0;
		double presentValue = 0.0;
		double periods = getperiods();
		double periodsDouble = n.doubleValue;
		double divider = 0.0;
		if(grow!=inty){
			divider = (1-System.Math.Pow((1+(grow/periods))/(1+(inty/periods)),periodsDouble))/((inty-grow)/periods);
			presentValue = annuity.doubleValue * divider;
		} else {
			divider = periodsDouble/(1+inty/periods);
			presentValue = annuity.doubleValue * divider;
		}
		// Begin mode: payments come one period earlier, so every term is worth (1+rate per period) more.
		if(bgnSwitch.Value>0.5f){
			presentValue *= 1+inty/periods;
		}
		return presentValue;
	}
	
	/// <summary>
	/// Solves the same factor for n, giving ln(1 - PV(i-g)/p/PMT) / ln((1+g/p)/(1+i/p)); if the log
	/// argument is zero or negative, Math.Log yields negative infinity or NaN, and that value is
	/// formatted as is.
	/// </summary>
	double calculateN(){
		double inty = iy.doubleValue/100.0;
		double grow = growth.doubleValue/100.0;
		double presentValue = pv.doubleValue;
		double payment = annuity.doubleValue;
		double periods = getperiods();
		// Removes the begin-mode factor first, so the formula sees an end-mode present value.
		if(bgnSwitch.Value>0.5f){
			presentValue = presentValue/(1+inty/periods);
		}
		double periodsDouble = 0.0;
		if(grow!=inty){
			periodsDouble = System.Math.Log(-presentValue*((inty-grow)/periods)/payment+1)/System.Math.Log((1+(grow/periods))/(1+(inty/periods)));
		} else {
			periodsDouble = presentValue*(1+inty/periods)/payment;
		}
		return periodsDouble;
	}
	
	double calculateAnnuity(){
		double inty = iy.doubleValue/100.0;
		double grow = growth.doubleValue/100.0;
		double presentValue = pv.doubleValue;
		double periods = getperiods();
		// Present value is divided by (1+rate per period) in begin mode, reversing the scaling calculatePV
		// applies.
		if(bgnSwitch.Value>0.5f){
			presentValue = presentValue/(1+inty/periods);
		}
		double periodsDouble = n.doubleValue;
		
		double divider = 0.0;
		double payment =0.0;
		// Uses the same divider as calculatePV, so a payment found here gives back the entered PV
		// when fed to calculatePV.
		if(grow!=inty){
			divider = (1-System.Math.Pow((1+(grow/periods))/(1+(inty/periods)),periodsDouble))/((inty-grow)/periods);
			payment = presentValue/divider;
		} else {
			divider = periodsDouble/(1+inty/periods);
			payment = presentValue / divider;
		}
		
		return payment;
	}
	/// <summary>
	/// Both PV and FV are recomputed together by calcFV.
	/// </summary>
	public void calcPV(){
		calcFV();
	}
	public void calcFV(){
		double inty = iy.doubleValue/100.0;
		double periods = getperiods();
		double periodsDouble = n.doubleValue;
		// Turns the annual rate into the per-period rate calculatePV discounts at: 12% with 4 periods
		// gives 3% a quarter.
		inty = inty/periods;
		// Compounds the present value forward n periods at the per-period rate; 1125.51 at 1% over
		// 12 periods gives about 1268.25.
		double presentValue = calculatePV();
		double futureValue = presentValue * System.Math.Pow(inty+1,periodsDouble);
		// The format shows at most two decimals, drops trailing zeros and keeps at least one
		// integer digit.
		pv.Text = string.Format("{0:####0.##}",presentValue);
		fv.Text = string.Format("{0:####0.##}",futureValue);
	}
	public void calcAnnuity(){
		annuity.Text = string.Format("{0:####0.##}",calculateAnnuity());
	}
	public void calcN(){
		n.Text = string.Format("{0:####0.##}",calculateN());
	}
	// Use this for initialization
	public void Awake () {
		calculator.setDecimalFormat(2);
		bgnSwitch.AddInputDelegate(this.sliderDelegate);
		// These names must match the strings getperiods tests.
		compounding.Add("Annual");
		compounding.Add("Semi-Annual");
		compounding.Add("Quarterly");
		compounding.Add("Monthly");
	}
	
}
