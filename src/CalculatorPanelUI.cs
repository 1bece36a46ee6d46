/*
 * Drives the calculator keypad: key presses become text tokens for one static CalculatorParser,
 * after which the display and the N, PV, FV, PMT and I/Y labels are refreshed from it. A shift
 * toggle relabels keys, each key handler maps its current label to the token the parser expects,
 * and shift drops back after one use. bgnChanged keeps the parser's PB in step with the BGN
 * slider. Settings are saved and loaded as XML under calculatorSettings through ApplicationManager
 * delegates added in Awake.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using System.Linq;

public class CalculatorPanelUI : MonoBehaviour {
	public SpriteText txtN;
	public SpriteText txtPV;
	public SpriteText txtFV;
	public SpriteText txtPMT;
	public SpriteText txtIY;
	public SpriteText txtDisplay;
	public SpriteText txtBgn;
	
	public UIStateToggleBtn shift;
	public UIButton NButton;
	public UIButton EqualButton;
	public UIButton PMTButton;
	public UIButton FVButton;
	public UIButton SQUARED;
	public UIButton SqrtButton;
	public UIButton Power;
	public UIButton OpenP;
	public UIButton CloseP;
	public UIButton Plus;
	public UIButton Minus;
	public UIButton Multiply;
	public UIButton Divide;
	public UIButton Decimal;
	public UIButton yToxButton;
	public UISlider bgnControl;
	
	private static CalculatorParser calc;
	public  CashflowPanelUI cf;
	public  STOPanelUI sto;
	public  PopUpScript popup;
	public  PopUpScript popuptwo;
	/// <summary>
	/// Static, so every instance shares one parser and its registers.
	/// </summary>
	private static CalculatorParser calculator {get {
			if(calc==null)
                calc = new CalculatorParser();
            return calc;
		}
	}
	/// <summary>
	/// Attaches enterNumbers to each child button that names a method but has no target script,
	/// then makes PB match the slider.
	/// </summary>
	void Start(){
		UIButton[] all = GetComponentsInChildren<UIButton>();
		Debug.Log("found buttons:"+all.Length);
		foreach( UIButton item in all){
			if(item.scriptWithMethodToInvoke!=null || item.methodToInvoke==null || item.methodToInvoke==string.Empty) continue;
			item.AddValueChangedDelegate(enterNumbers);
		}
		bgnChanged();
	}
	public void cfPressed(){
	}
	/// <summary>
	/// The number on screen is stored in the STO panel before the STO token is parsed.
	/// </summary>
	public void stoPressed(){
		sto.AddNumber( calculator.getNumberInScreen() );
		parseText("STO");
	}
	public void ParseButton(){
	}
	public void setDisplayInfo(string v){
	}
	public string formatNumber(double n){
		return calculator.formatNumber(n);
	}

	public CalculatorParser getCalculator(){
		return calculator;
	}
	public void setLabels(){
		txtN.Text = calculator.formatNumber(calculator.N);
		txtPV.Text = calculator.formatNumber(calculator.PV);
		txtFV.Text = calculator.formatNumber(calculator.FV);
		txtPMT.Text = calculator.formatNumber(calculator.PMT);
		txtIY.Text = calculator.formatNumber(calculator.IY);
	}
	public void SetButtonText(UIButton button,string text){
		button.Text = text;
	}
	public void rpnSwitchChanged(bool rpn){
		// Returns when the mode already matches; in RPN mode the equals key reads ENT and the
		// parenthesis keys become pi and e.
		if(calculator.getRPN()==rpn) return;
		
		EqualButton.Text = rpn ? "ENT": "=";
		OpenP.Text = rpn ? CalculatorParser.PIString : "(";
		CloseP.Text = rpn ? "e" : ")";
		calculator.setRPN(rpn);
	}
	public void setMyButtonText(bool check){
		SetButtonText(NButton,!check ? "N" : "xP/Y");
		// The shifted label names the mode a press switches to: BGN while PB is 0, END otherwise.
		SetButtonText(PMTButton,!check ? "PMT" : (calculator.PB==0.0 ? "BGN" : "END" )   );
		SetButtonText(FVButton,!check ? "FV" :"C TVM" );
		SetButtonText(SQUARED,!check ? "x²":"ICONV"  );
		SetButtonText(Power,!check ? "y×"  :"e×");
	
		bool rpn = check;
		// In RPN mode the parenthesis keys keep pi and e even when unshifted.
		if(calculator.getRPN()) rpn = true;
		
		SetButtonText(OpenP,!rpn ? "(" : CalculatorParser.PIString);
		SetButtonText(CloseP,!rpn ? ")" : "e");
		
		SetButtonText(Plus,!check ? "+" : "nCr");
		SetButtonText(Minus,!check ? "-" : "nPr");
		SetButtonText(Multiply,!check ? "×" : "X!" );
	}
	public void parseText(string s){
		calculator.parse(s);
		txtDisplay.Text = calculator.displayString();
		// Shift works for one key only: after any parsed input it returns to state 0 with normal
		// labels.
		if(shift.StateNum==1){
			shift.SetToggleState(0);
			setMyButtonText(false);
		}
	}
	public void enterNumbers(IUIObject obj){
		UIButton button = (UIButton)obj;
		Debug.Log("pase por:"+button.Text);
		parseText(button.Text); //parser going through this method
		// After a CPT press the register labels are not refreshed.
		if(button.Text!="CPT"){
			setLabels();
		}
	}
	public void setNumber(double val){
		calculator.setNumber(val);
		txtDisplay.Text = calculator.displayString();
	}
	public void npvPressed(){
		popup.ShowMe();
	}
	
	/// <summary>
	/// NPV and IRR take the cash flows from the cash flow panel's list.
	/// </summary>
	public void calculateNPV(double rate){
		setNumber(calculator.calculateNPV(rate,cf.getMenuList()));
	}
	public void calculateICONV(double py,double rate){
		setNumber(calculator.calculateICONV(py,rate));
	}
	public void calculateIRR(){
		setNumber(calculator.calculateIRR(cf.getMenuList()));
	}
	public void shiftPress(){
		if( shift.StateNum==0 ){
			//show f labels
			setMyButtonText(false);
		} else {
			//show shift labels
			setMyButtonText(true);
		}
	}
	public void resetAll(){
		getCalculator().resetAll();
		setLabels();
		txtBgn.Text = string.Empty;
	}
	
	public void Awake(){
		ApplicationManager.AddSaveDelegate(saveFile);
		ApplicationManager.AddLoadDelegate(loadFile);
		ApplicationManager.AddResetDelegate(resetAll);
		SetButtonText(Decimal,calculator.displayDecimal());
	}
	public void bgnChanged(){
		// A slider value above 0.5 means begin mode, stored as PB 1.0.
		if(bgnControl.Value>0.5f){
			calculator.PB = 1.0;
			txtBgn.Text = "BGN";
		} else {
			calculator.PB = 0.0;
			txtBgn.Text = string.Empty;
		}
	}
	public void pmtPressed(){
		// Shifted, the key toggles the slider between 0 and 1 and updates PB; unshifted it acts as
		// the PMT key.
		if(PMTButton.Text!="PMT"){
			
			if(bgnControl.Value>0.5f) bgnControl.Value = 0.0f;
			else bgnControl.Value = 1.0f;
			bgnChanged();
			if(shift.StateNum==1){
				shift.SetToggleState(0);
				setMyButtonText(false);
			}
		} else {
			enterNumbers(PMTButton);
		}
	}
	public void sqrtPressed(){
		// Labels shown on keys are mapped to parser tokens: √ to SQR, ÷ to /, × to *, x² to X^2.
		if(SqrtButton.Text == "√"){
			parseText("SQR");
		} else {
			parseText(SqrtButton.Text);
		}
	}
	public void divisionPressed(){
		if(Divide.Text == "÷"){
			parseText("/");
		} else {
			parseText(Divide.Text);
		}
	}
	public void multiplicationPressed(){
		if(Multiply.Text == "×"){
			parseText("*");
		} else {
			parseText(Multiply.Text);
		}
	}
	public void squaredPressed(){
		if(SQUARED.Text == "x²"){
			parseText("X^2");
		} else {
			// The shifted x² key, labelled ICONV, opens the second popup instead of parsing a
			// token.
			popuptwo.ShowMe();
			if(shift.StateNum==1){
				shift.SetToggleState(0);
				setMyButtonText(false);
			}
		}
	}
	public void yToxPressed(){
		if(yToxButton.Text == "y×"){
			parseText("Y^X");
		} else {
			parseText("e^X");
		}
	}
	public void loadFile(){
		// XDocument.Load throws if the file cannot be read.
		XDocument doc = XDocument.Load(FileIO.filePath);
		XElement settings = doc.Descendants("calculatorSettings").FirstOrDefault();
		if(settings!=null){
			bool rpn = false;
			FileIO.getXmlVariable(settings,"RPN",ref rpn);
			// RPN mode is applied before the registers are read in.
			this.rpnSwitchChanged(rpn);
			FileIO.getXmlVariable(settings,"N",ref calculator.N);
			FileIO.getXmlVariable(settings,"PMT",ref calculator.PMT);
			FileIO.getXmlVariable(settings,"IY",ref calculator.IY);
			FileIO.getXmlVariable(settings,"PV",ref calculator.PV);
			FileIO.getXmlVariable(settings,"FV",ref calculator.FV);
			FileIO.getXmlVariable(settings,"CY",ref calculator.CY);
			FileIO.getXmlVariable(settings,"PY",ref calculator.PY);
			FileIO.getXmlVariable(settings,"PB",ref calculator.PB);
			// Two decimals is kept as the default for NF.
			int n = 2;
			FileIO.getXmlVariable(settings,"NF",ref n);
			calculator.setDecimalFormat(n);
		}
		// The slider takes the loaded PB first, so PB and the slider agree after loading.
		bgnControl.Value = (float)calculator.PB;
		bgnChanged();
		setLabels();
	}
	void saveFile(){
		// The whole file is loaded and saved again, so content outside calculatorSettings is kept.
		XDocument doc = XDocument.Load(FileIO.filePath);
		XElement settings = FileIO.getOrCreateDescendent(doc,"calculatorSettings");
		FileIO.setXmlVariable(settings,"RPN",calculator.getRPN());
		FileIO.setXmlVariable(settings,"N",calculator.N);
		FileIO.setXmlVariable(settings,"PMT",calculator.PMT);
		FileIO.setXmlVariable(settings,"IY",calculator.IY);
		FileIO.setXmlVariable(settings,"PV",calculator.PV);
		FileIO.setXmlVariable(settings,"FV",calculator.FV);
		FileIO.setXmlVariable(settings,"CY",calculator.CY);
		FileIO.setXmlVariable(settings,"PY",calculator.PY);
		FileIO.setXmlVariable(settings,"PB",calculator.PB);
		FileIO.setXmlVariable(settings,"NF",calculator.getDecimalFormat());
		doc.Save(FileIO.filePath);
	}
}
