/*
 * Solves time-value-of-money problems. Each calc method first copies all five fields, the payment
 * switch and the chosen compounding into a lazily created CalculatorParser, then writes the solved
 * value into its own field with two decimals. Compounding is picked from a fixed list shown in
 * UIPicker, and the payment slider snaps like a switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TVMScript : MonoBehaviour
{
	public MyTextField pv;
	public MyTextField fv;
	public MyTextField iy;
	public MyTextField pmt;
	public MyTextField n;
	public UISlider bgnSwitch;
	public UIButton compoundButton;
	private List<string> compounding = new List<string>();
	CalculatorParser calc;
	public UIPanelManager panelManager;
	public UIPanelBase tvmpanel;
	private float direction;
	private UISlider slider;
	private bool moving = false;
	
	CalculatorParser calculator
	{
		// Created on first use, so Awake can set its decimal format before any calculation.
		get {
			if (calc == null) {
				calc = new CalculatorParser();	
			}
			return calc;
		}
	}
	
	private void MoveSlider() {

		float v = Mathf.Clamp(slider.Value + direction, 0,1);
		slider.Value = v;
		if (v == 0 || v == 1) {
			moving = false;
		} else {
			this.Invoke("MoveSlider",.02f);
		}
	}
	
	/// <summary>
	/// Same snap behaviour as the settings sliders: a release goes to the nearer end and a tap
	/// flips to the far end.
	/// </summary>
	private void sliderDelegate(ref POINTER_INFO ptr) {
		if (moving) return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE||ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			slider = ((UIScrollKnob)ptr.targetObj).GetSlider ();
			direction = (slider.Value > .5f)? .1f:-.1f;
			moving = true;
			this.Invoke("MoveSlider",.02f);
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			slider = ((UIScrollKnob)ptr.targetObj).GetSlider ();
			direction = (slider.Value > .5f)? -.1f:.1f;
			moving = true;
			this.Invoke("MoveSlider",.1f);
		}
	}
	
	public void ShowCompound() {
		UIPicker.getInstance().SetClosedDelegate(UIPickerClosed);
		UIPicker.getInstance().ShowMe(compounding,compoundButton.Text);
	}
	
	public void UIPickerClosed(List<string> value) {
		// Only the first selected entry becomes the new compounding label.
		compoundButton.Text = value[0];
	}
	
	public void calcPV() {
		setValues();
		// Shows up to two decimals, so 1234.567 becomes 1234.57.
		pv.Text = String.Format("{0:####0.##}",calculator.calculatePV());
	
	}
	

	
	public void calcIY() {
    	setValues();
		iy.Text = String.Format("{0:####0.##}",calculator.calculateIY());

	}
	
	public void calcFV() {
		setValues();
		fv.Text = String.Format("{0:####0.##}",calculator.calculateFV());
	}
	
	public void calcN() {
		setValues();
		n.Text = String.Format("{0:####0.##}",calculator.calculateN());
	}
	
	public void calcPMT() {
		setValues();
		pmt.Text = String.Format("{0:####0.##}",calculator.calculatePMT());
	}
	
	public void setValues() {
		calculator.PV = pv.doubleValue;
		calculator.FV = fv.doubleValue;
		calculator.IY = iy.doubleValue;
		calculator.PMT = pmt.doubleValue;
		calculator.N = n.doubleValue;
		calculator.PB = (bgnSwitch.Value > .5f)?1:0;
		// These defaults of 1 stay when the button text matches none of the labels below.
		calculator.CY = 1;
		calculator.PY = 1;
		if (compoundButton.Text == "Annual") {
		calculator.CY = 1;
		calculator.PY = 1;
		} else if (compoundButton.Text == "Semi-Annual") {
			calculator.CY = 2;
			calculator.PY = 2;
		} else if (compoundButton.Text == "Quarterly") {
			calculator.CY = 4;
			calculator.PY = 4;
		} else if (compoundButton.Text == "Monthly") {
			calculator.CY = 12;
			calculator.PY = 12;
		} else if (compoundButton.Text == "Continuous") {
			// Continuous compounding is passed as an infinite CY with a PY of 1.
			calculator.CY = Double.PositiveInfinity;
			calculator.PY = 1;
		}
	}

	public void Awake() {
			
		calculator.setDecimalFormat(2);
		bgnSwitch.AddInputDelegate(this.sliderDelegate);
		compounding.Add("Annual");
		compounding.Add("Semi-Annual");
		compounding.Add("Quarterly");
		compounding.Add("Monthly");
		compounding.Add("Continuous");
	}
}
