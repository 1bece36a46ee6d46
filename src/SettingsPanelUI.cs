/*
 * Binds the settings screen's switches and text fields to the calculator and to ApplicationManager
 * flags. Start copies the calculator's current state into the controls and registers the input and
 * commit delegates, and the Changed methods push control positions back. Sliders act as two-state
 * switches: a release or tap starts a short animation that moves the knob to 0 or 1, and any value
 * above 0.5 counts as on. Sound, Save and Quit go to the calculatorSettings section of the shared
 * file through the delegates registered in Awake.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;


public class SettingsPanelUI : MonoBehaviour
{
	public ResetAlertScript alert;
	public CalculatorPanelUI calculatorPanel;
	public UISlider rpnSwitch;
	public UISlider soundSwitch;
	public UISlider precisionSwitch;
	public UISlider saveSwitch;
	public UISlider quitSwitch;
	public UISlider bgnSwitch;
	public SpriteText decimals;

	public MyTextField tfCY;
	public MyTextField tfPY;
	private float direction;
	private UISlider slider;
	private bool moving = false;
	
	public void Start() {
		rpnSwitch.Value = (calculatorPanel.getCalculator().getRPN())?1:0;
		decimals.Text = string.Format("{0}",calculatorPanel.getCalculator().getDecimalFormat());
		// The precision slider spans 0 to 7 decimal places, so 4 decimals puts it at 4/7.
		precisionSwitch.Value = calculatorPanel.getCalculator().getDecimalFormat()/7f;
		tfCY.Text = string.Format("{0:####0.#######}",calculatorPanel.getCalculator().CY);
		tfPY.Text = string.Format("{0:####0.#######}",calculatorPanel.getCalculator().PY);
		bgnSwitch.Value = (float)calculatorPanel.getCalculator().PB;
		bgnSwitch.AddInputDelegate(this.sliderDelegate);
		rpnSwitch.AddInputDelegate(this.sliderDelegate);
		soundSwitch.AddInputDelegate(this.sliderDelegate);
		saveSwitch.AddInputDelegate(this.sliderDelegate);
		quitSwitch.AddInputDelegate(this.sliderDelegate);
		tfCY.SetCommitDelegate(tfCYDelegate);
		tfPY.SetCommitDelegate(tfPYDelegate);
	}
	
	private void MoveSlider() {
		// Moves 0.1 per step every 0.02 seconds; Clamp makes the last step land exactly on 0 or 1,
		// which ends the loop and clears moving.
		float v = Mathf.Clamp(slider.Value + direction, 0,1);
		slider.Value = v;
		if (v == 0 || v == 1) {
			moving = false;
		} else {
			this.Invoke("MoveSlider",.02f);
		}
	}
	
	private void sliderDelegate(ref POINTER_INFO ptr) {
		// While an animation runs, new input on any of these sliders is ignored.
		if (moving) return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE||ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			slider = ((UIScrollKnob)ptr.targetObj).GetSlider ();
			// On release the knob slides to the nearer end, so 0.7 goes up to 1 and 0.3 goes down
			// to 0.
			direction = (slider.Value > .5f)? .1f:-.1f;
			moving = true;
			
			this.Invoke("MoveSlider",.02f);
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			slider = ((UIScrollKnob)ptr.targetObj).GetSlider ();
			// A tap instead flips the switch toward the far end, starting after 0.1 seconds.
			direction = (slider.Value > .5f)? -.1f:.1f;
			moving = true;
			this.Invoke("MoveSlider",.1f);
		}
	}
	
	private void tfCYDelegate(MyTextField field) {
		Debug.Log("Here is what they typed: " + field.Text);
		double v = 1;
		// Text that does not parse keeps the default of 1.
		if(!double.TryParse(field.Text,out v)) v = 1;
		calculatorPanel.getCalculator().CY = v;
	}

	
	private void tfPYDelegate(MyTextField field) {
		Debug.Log("Here is what they typed: " + field.Text);
		double v = 1;
		// Same fallback of 1 as the CY field.
		if(!double.TryParse(field.Text,out v)) v = 1;
		calculatorPanel.getCalculator().PY = v;
	}
	
	public void bgnChanged() {
		int pb = (bgnSwitch.Value > .5f)?1:0;
		// Only a change of state reaches the calculator panel, which is called without the new
		// value.
		if (calculatorPanel.getCalculator().PB == pb)
			return;
		Debug.Log ("payment changed:" + pb);
		calculatorPanel.bgnChanged();
	}
	
	public void rpnSwitchChanged() {
		calculatorPanel.rpnSwitchChanged(rpnSwitch.Value > .5f);
	}
	
	public void precisionSwitchChanged() {
		// The cast truncates, so a slider at 0.6 gives 4.2 and then 4 decimals.
		int val = (int)(precisionSwitch.Value * 7);
		if (calculatorPanel.getCalculator().getDecimalFormat() != val) {
			calculatorPanel.getCalculator().setDecimalFormat(val);
			decimals.Text = string.Format("{0}",calculatorPanel.getCalculator().getDecimalFormat());
		}
	}
	public void soundSwitchChanged() {
		ApplicationManager.SoundEnabled = (soundSwitch.Value > .5f);
	}
	
	public void saveSwitchChanged() {
		ApplicationManager.SaveOnExit = (saveSwitch.Value > .5f);
	}
	
	public void quitSwitchChanged() {
		ApplicationManager.QuitOnExit = (quitSwitch.Value > .5f);
	}
	

	
	public void Awake() {
		ApplicationManager.AddSaveDelegate(saveFile);
		ApplicationManager.AddLoadDelegate(loadFile);
		ApplicationManager.AddResetDelegate(resetAll);
	}
	
	
	public void resetPressed() {
		Debug.Log ("before pressed");
		alert.ShowMe();
	}
	
	public void resetAll(){

		rpnSwitch.Value = 0;
		// Sets the controls to their defaults: RPN off, 4 decimals, both rates 1, payment switch
		// off, sound and save on, quit off.
		precisionSwitch.Value = 4/7f;
		decimals.Text = "4";
		tfCY.Text = "1";
		tfPY.Text = "1";
		bgnSwitch.Value = 0;
		soundSwitch.Value = 1;
		saveSwitch.Value = 1;
		quitSwitch.Value = 0;
	} 
	
	
	public void loadFile() {    
	    XDocument document = XDocument.Load(FileIO.filePath);
	    XElement settings = document.Descendants("calculatorSettings").FirstOrDefault();
		if (settings != null)
		{
			// Each flag is preset before its read: true for Sound and Save, false for Quit. The
			// preset stays if the read leaves the value unchanged.
			bool value = true;
			FileIO.getXmlVariable(settings,"Sound",ref value);
			ApplicationManager.SoundEnabled = value;
			soundSwitch.Value = (value ? 1 : 0);
			
			value = true;
			FileIO.getXmlVariable(settings,"Save",ref value);
			ApplicationManager.SaveOnExit = value;
			saveSwitch.Value = (value ? 1 : 0);
			
			value = false;
			FileIO.getXmlVariable(settings,"Quit",ref value);
			ApplicationManager.QuitOnExit = value;
			quitSwitch.Value = (value ? 1 : 0);
		}
	}

	void saveFile () {
	    // The whole file is loaded and saved back, so sections written by other panels are kept.
	    XDocument document = XDocument.Load(FileIO.filePath);
		XElement settings = FileIO.getOrCreateDescendent(document, "calculatorSettings");
		

		FileIO.setXmlVariable(settings,"Sound",(soundSwitch.Value > .5f));
		FileIO.setXmlVariable(settings,"Save",(saveSwitch.Value > .5f));
		FileIO.setXmlVariable(settings,"Quit",(quitSwitch.Value > .5f));
		document.Save(FileIO.filePath);
	}

}
