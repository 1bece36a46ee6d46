// The scene that Unity loaded from a scene file, built in code: every object, name, field and
// handler of shared/SCENE.md.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Build makes the whole object tree; the public fields are what Program needs afterwards: the root
/// it walks, the manager it asks to bring panels in, and the panel shown first.
/// </summary>
public class Scene
{
	/// <summary>
	/// The root of every object Build makes except the prefab rows; Program searches only its tree
	/// and leaves it out of each printed path.
	/// </summary>
	public GameObject gui;
	public UIPanelManager panelManager;
	public UIPanelBase calculator;
	/// <summary>
	/// Filled by Panel and copied into the manager at the end of Build; overlays are not in it, so
	/// BringIn never hides them.
	/// </summary>
	readonly List<UIPanelBase> panels = new List<UIPanelBase>();

	/// <summary>
	/// With a null parent the object stays outside gui, as the prefab rows do, so Program's walks
	/// from gui do not reach it.
	/// </summary>
	static GameObject Obj(string name, GameObject parent)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		return o;
	}

	/// <summary>
	/// Each component gets its own named object, which is how Program's paths tell controls apart.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static SpriteText Label(string name, GameObject parent, string text)
	{
		SpriteText label = Add<SpriteText>(name, parent);
		label.Text = text;
		return label;
	}

	/// <summary>A control calling method on script (no script: null).</summary>
	static T Control<T>(string name, GameObject parent, string text, MonoBehaviour script, string method) where T : UIControl, new()
	{
		// With a null script, UIControl.InvokeMethod skips the call, so such a control acts only
		// through delegates that scripts add to it, such as UIButton's value-changed delegates.
		T control = Add<T>(name, parent);
		control.Text = text;
		control.scriptWithMethodToInvoke = script;
		control.methodToInvoke = method;
		return control;
	}

	static UIButton Button(string name, GameObject parent, MonoBehaviour script, string method)
	{
		// The name doubles as the text, so the path typed and the text printed read the same.
		return Control<UIButton>(name, parent, name, script, method);
	}

	/// <summary>A text field with its MyTextField, so a tap opens the app keypad.</summary>
	static MyTextField Field(string name, GameObject parent)
	{
		// The UITextField and its MyTextField share one object; callers needing the plain text
		// field take b, as the cash flow panel does.
		MyTextField field = Add<UITextField>(name, parent).gameObject.AddComponent<MyTextField>();
		field.b = field.GetComponent<UITextField>();
		return field;
	}

	/// <summary>A switch: the value is set before the handler, as the scene file held it.</summary>
	static UISlider Slider(string name, GameObject parent, float value, MonoBehaviour script, string method)
	{
		// The script is attached only after Value is set, so the first value invokes nothing; the
		// UISlider setter also returns early when the clamped value equals the old one, so a 0f
		// start changes nothing there.
		UISlider slider = Control<UISlider>(name, parent, string.Empty, null, null);
		slider.Value = value;
		slider.scriptWithMethodToInvoke = script;
		slider.methodToInvoke = method;
		// Without the knob, Send would put a null target into POINTER_INFO for Tap and Drag.
		slider.gameObject.AddComponent<UIScrollKnob>();
		return slider;
	}

	UIPanelBase Panel(string name)
	{
		// Panels sit directly under gui, so a path such as "Settings/RPN" reaches their controls.
		UIPanelBase panel = Add<UIPanelBase>(name, gui);
		panels.Add(panel);
		return panel;
	}

	static GameObject Row(string name, GameObject parent)
	{
		GameObject row = Obj(name, parent);
		// The list sets Index when a row is added through AddItem; rows built here directly under
		// a list never are, so their Index stays 0 and Program names each of them 0.
		row.AddComponent<UIListItemContainer>();
		return row;
	}

	public static Scene Build()
	{
		Scene s = new Scene();
		s.gui = new GameObject("GUI");
		GameObject gui = s.gui;
		gui.AddComponent<AudioSource>();
		gui.AddComponent<ApplicationManager>();
		// GUIInit is handed the root's transform, the same root every panel and overlay hangs
		// from.
		gui.AddComponent<GUIInit>().gui = gui.transform;
		UIPanelManager manager = s.panelManager = gui.AddComponent<UIPanelManager>();
		TabsUI tabs = Add<TabsUI>("Tabs", gui);

		// Calculator
		UIPanelBase calcPanel = s.calculator = s.Panel("Calculator");
		GameObject p = calcPanel.gameObject;
		CalculatorPanelUI c = p.AddComponent<CalculatorPanelUI>();
		c.txtDisplay = Label("txtDisplay", p, "0");
		c.txtN = Label("txtN", p, "0");
		c.txtIY = Label("txtIY", p, "0");
		c.txtPV = Label("txtPV", p, "0");
		c.txtPMT = Label("txtPMT", p, "0");
		c.txtFV = Label("txtFV", p, "0");
		c.txtBgn = Label("txtBgn", p, string.Empty);
		// Ten buttons named and labelled 0 to 9; none has a script, so ParseButton is never
		// invoked through the method and the digits act only through delegates.
		for (int i = 0; i < 10; i++) Control<UIButton>(i.ToString(), p, i.ToString(), null, "ParseButton");
		// Pairs of name then text: even entries name the button, odd ones label it, giving nine
		// buttons from eighteen strings.
		string[] keys = { "Sign", "+/-", "Clear", "CE", "Back", "<-", "CPT", "CPT", "IY", "I/Y", "PV", "PV", "LN", "LN", "Inverse", "1/X", "Percent", "%" };
		for (int i = 0; i < keys.Length; i += 2) Control<UIButton>(keys[i], p, keys[i + 1], null, "ParseButton");
		c.EqualButton = Control<UIButton>("Equals", p, "=", null, "ParseButton");
		c.OpenP = Control<UIButton>("OpenP", p, "(", null, "ParseButton");
		c.CloseP = Control<UIButton>("CloseP", p, ")", null, "ParseButton");
		c.Plus = Control<UIButton>("Plus", p, "+", null, "ParseButton");
		c.Minus = Control<UIButton>("Minus", p, "-", null, "ParseButton");
		c.NButton = Control<UIButton>("NButton", p, "N", null, "ParseButton");
		c.FVButton = Control<UIButton>("FVButton", p, "FV", null, "ParseButton");
		// The decimal key starts with empty text.
		c.Decimal = Control<UIButton>("Decimal", p, string.Empty, null, "ParseButton");
		c.PMTButton = Control<UIButton>("PMTButton", p, "PMT", c, "pmtPressed");
		c.Multiply = Control<UIButton>("Multiply", p, "×", c, "multiplicationPressed");
		c.Divide = Control<UIButton>("Divide", p, "÷", c, "divisionPressed");
		c.SQUARED = Control<UIButton>("Square", p, "x²", c, "squaredPressed");
		c.SqrtButton = Control<UIButton>("Sqrt", p, "√", c, "sqrtPressed");
		// One button fills both fields.
		c.Power = c.yToxButton = Control<UIButton>("Power", p, "y×", c, "yToxPressed");
		Button("STO", p, c, "stoPressed");
		Button("NPV", p, c, "npvPressed");
		Button("IRR", p, c, "calculateIRR");
		// A tap flips StateNum between 0 and 1 before shiftPress runs, so the handler sees the new
		// state.
		c.shift = Control<UIStateToggleBtn>("Shift", p, "2nd", c, "shiftPress");

		// Cash flows
		CashflowPanelUI cf = c.cf = Add<CashflowPanelUI>("CFScriptHolder", s.Panel("CashFlows").gameObject);
		p = cf.gameObject;
		cf.valueText = Field("Value", p).b;
		Button("Add", p, cf, "AddCF");
		Button("Done", p, cf, "Done");
		cf.list = Add<UIScrollList>("List", p);
		cf.header = Row("Header", cf.list.gameObject);
		Label("Label", cf.header, "Cash Flows");
		cf.tabs = tabs;
		cf.panelManager = manager;
		// This is the calculator's panel, not the CashFlows one.
		cf.panel = calcPanel;

		// Memory
		STOPanelUI sto = c.sto = Add<STOPanelUI>("STOScriptHolder", s.Panel("Memory").gameObject);
		p = sto.gameObject;
		sto.editButton = Button("Edit", p, sto, "Edit");
		Button("Cancel", p, sto, "Cancel");
		sto.list = Add<UIScrollList>("List", p);
		sto.tabs = tabs;
		sto.calculator = c;
		sto.panelManager = manager;
		sto.panel = calcPanel;

		// Settings
		p = s.Panel("Settings").gameObject;
		SettingsPanelUI set = p.AddComponent<SettingsPanelUI>();
		set.rpnSwitch = Slider("RPN", p, 0f, set, "rpnSwitchChanged");
		set.soundSwitch = Slider("Sound", p, 1f, set, "soundSwitchChanged");
		// 4 / 7f is float division, about 0.571, not the integer 0.
		set.precisionSwitch = Slider("Precision", p, 4 / 7f, set, "precisionSwitchChanged");
		set.saveSwitch = Slider("Save", p, 1f, set, "saveSwitchChanged");
		set.quitSwitch = Slider("Quit", p, 0f, set, "quitSwitchChanged");
		// The settings BGN switch and the calculator's bgnControl are one slider.
		set.bgnSwitch = c.bgnControl = Slider("BGN", p, 0f, set, "bgnChanged");
		set.decimals = Label("Decimals", p, "4");
		set.tfCY = Field("CY", p);
		set.tfPY = Field("PY", p);
		Button("Reset", p, set, "resetPressed");
		set.calculatorPanel = c;

		// Help
		p = s.Panel("Help").gameObject;
		HelpPanelUI help = p.AddComponent<HelpPanelUI>();
		// Help fills these at run time; the two text fields below are plain UITextFields with no
		// MyTextField, so a tap reaches only whatever focus delegate is set on them.
		help.st = Label("About", p, string.Empty);
		help.st2 = Label("Credits", p, string.Empty);
		help.st3 = Label("Languages", p, string.Empty);
		help.tf = Add<UITextField>("Tutorial", p);
		help.tf2 = Add<UITextField>("Contact", p);

		// Easy mode menu
		p = s.Panel("EasyMode").gameObject;
		EasyModePanelScript easy = p.AddComponent<EasyModePanelScript>();
		easy.list = Add<UIScrollList>("List", p);
		// Pairs of button text then method on EasyModePanelScript: six header rows, each holding
		// one button, for instance "Growing Annuity" invoking GrowingAnnuity.
		string[] forms = { "TVM", "TVM", "Growing Annuity", "GrowingAnnuity", "Growing Perpetuity", "GrowingPerpetuity", "NPV", "NPV", "Loan Amortization", "LoanAmortization", "Bonds", "Bonds" };
		List<GameObject> headers = new List<GameObject>();
		for (int i = 0; i < forms.Length; i += 2)
		{
			headers.Add(Row("Header", easy.list.gameObject));
			Button(forms[i], headers.Last(), easy, forms[i + 1]);
		}
		easy.existingHeaders = headers.ToArray();
		easy.panelManager = manager;

		// Time value of money
		UIPanelBase panel = easy.tvmpanel = s.Panel("TimeValue");
		p = panel.gameObject;
		TVMScript tvm = p.AddComponent<TVMScript>();
		tvm.pv = Field("PV", p);
		tvm.fv = Field("FV", p);
		tvm.iy = Field("IY", p);
		tvm.pmt = Field("PMT", p);
		tvm.n = Field("N", p);
		// No script is attached, so moving this switch invokes nothing; its value is simply there
		// to be read.
		tvm.bgnSwitch = Slider("BGN", p, 0f, null, null);
		tvm.compoundButton = Control<UIButton>("Compounding", p, "Annual", tvm, "ShowCompound");
		// Builds "Solve PV" invoking calcPV, and likewise for the other four.
		foreach (string solve in new[] { "PV", "FV", "IY", "N", "PMT" }) Button("Solve " + solve, p, tvm, "calc" + solve);
		tvm.panelManager = manager;
		tvm.tvmpanel = panel;

		// Growing annuity
		panel = easy.annuityPanel = s.Panel("Annuity");
		p = panel.gameObject;
		AnnuityScript annuity = p.AddComponent<AnnuityScript>();
		annuity.pv = Field("PV", p);
		annuity.fv = Field("FV", p);
		annuity.iy = Field("IY", p);
		annuity.annuity = Field("Annuity", p);
		annuity.growth = Field("Growth", p);
		annuity.n = Field("N", p);
		annuity.bgnSwitch = Slider("BGN", p, 0f, null, null);
		annuity.compoundButton = Control<UIButton>("Compounding", p, "Annual", annuity, "ShowCompound");
		foreach (string solve in new[] { "PV", "FV", "Annuity", "N" }) Button("Solve " + solve, p, annuity, "calc" + solve);
		annuity.panelManager = manager;
		annuity.tvmpanel = panel;

		// Growing perpetuity
		panel = easy.perpetuityPanel = s.Panel("Perpetuity");
		p = panel.gameObject;
		PerpetuityScript perpetuity = p.AddComponent<PerpetuityScript>();
		perpetuity.pv = Field("PV", p);
		perpetuity.iy = Field("IY", p);
		perpetuity.annuity = Field("Annuity", p);
		perpetuity.growth = Field("Growth", p);
		Button("Solve PV", p, perpetuity, "calcPV");
		perpetuity.panelManager = manager;
		perpetuity.tvmpanel = panel;

		// Net present value
		panel = easy.npvPanel = s.Panel("NetPresentValue");
		NPVScript npv = Add<NPVScript>("NPVScriptHolder", panel.gameObject);
		p = npv.gameObject;
		npv.valueText = Field("Amount", p);
		npv.nText = Field("Count", p);
		// Without decimals the keypad's decimal key adds nothing to this field.
		npv.nText.decimals = false;
		npv.drText = Field("Rate", p);
		npv.irrText = Label("IRR", p, string.Empty);
		npv.npvText = Label("NPV", p, string.Empty);
		Button("Add", p, npv, "AddCF");
		Button("Reset", p, npv, "Reset");
		npv.list = Add<UIScrollList>("List", p);
		npv.panelManager = manager;
		npv.panel = panel;

		// Loan amortization
		panel = easy.loanAmortizationPanel = s.Panel("LoanAmortization");
		LoanAmortizationScript loan = Add<LoanAmortizationScript>("LoanScriptHolder", panel.gameObject);
		p = loan.gameObject;
		loan.amountText = Field("Amount", p);
		loan.rateText = Field("Rate", p);
		loan.paymentsText = Field("Payments", p);
		loan.yearsText = Field("Years", p);
		loan.paymentResult = Label("Payment", p, string.Empty);
		loan.interestResult = Label("TotalInterest", p, string.Empty);
		loan.compoundButton = Control<UIButton>("Compounding", p, "Annual", loan, "ShowCompound");
		Button("Email", p, loan, "Email");
		loan.list = Add<UIScrollList>("List", p);
		loan.panelManager = manager;
		loan.panel = panel;

		// Bonds
		panel = easy.bondsPanel = s.Panel("Bonds");
		p = panel.gameObject;
		BondsScript bonds = p.AddComponent<BondsScript>();
		bonds.coupon = Field("Coupon", p);
		bonds.par = Field("Par", p);
		bonds.yield = Field("Yield", p);
		bonds.price = Field("Price", p);
		bonds.redemption = Field("Redemption", p);
		bonds.payment = Control<UIButton>("Payment", p, "Semi-Annual", bonds, "ShowPayment");
		bonds.daycount = Control<UIButton>("Day Count", p, "Actual / Actual", bonds, "ShowDaycount");
		bonds.settlement = Button("Settlement", p, bonds, "ShowSettlement");
		bonds.maturity = Button("Maturity", p, bonds, "ShowMaturity");
		Button("Solve Price", p, bonds, "calcPrice");
		Button("Solve Yield", p, bonds, "calcYield");
		bonds.accruedInterest = Label("Accrued", p, string.Empty);
		bonds.panelManager = manager;
		bonds.tvmpanel = panel;

		// Overlays
		foreach (string name in new[] { "RatePopup", "ConvertPopup" })
		{
			PopUpScript popup = Add<PopUpScript>(name, gui);
			p = popup.gameObject;
			popup.calculator = c;
			if (name == "ConvertPopup")
			{
				// ConvertPopup gets two fields and RatePopup one; tf is set after the branch so
				// each popup's tf is its first field's UITextField.
				popup.mytf = Field("Periods", p);
				popup.mytf2 = Field("Rate", p);
				popup.tf2 = popup.mytf2.b;
				c.popuptwo = popup;
			}
			else
			{
				popup.mytf = Field("Rate", p);
				c.popup = popup;
			}
			popup.tf = popup.mytf.b;
			popup.left = Button("Cancel", p, popup, "leftPressed");
			popup.right = Button("OK", p, popup, "rightPressed");
		}
		AlertScript alert = bonds.alert = Add<AlertScript>("Alert", gui);
		alert.title = Label("Title", alert.gameObject, string.Empty);
		alert.caption = Label("Caption", alert.gameObject, string.Empty);
		alert.right = Button("OK", alert.gameObject, alert, "rightPressed");
		ResetAlertScript reset = set.alert = Add<ResetAlertScript>("ResetAlert", gui);
		// The caption's text is fixed here; no script field points at it.
		Label("Caption", reset.gameObject, "Reset everything?");
		Button("Cancel", reset.gameObject, reset, "leftPressed");
		Button("OK", reset.gameObject, reset, "rightPressed");
		// The keypad's keys have no script: Keyboard's Awake adds its own delegate to every child
		// button and tells keys apart by object name, so these names are the ones keyPressed
		// compares; Program's "type" maps '.' to Decimal and '-' to Sign.
		p = Add<Keyboard>("Keyboard", gui).gameObject;
		for (int i = 0; i < 10; i++) Button(i.ToString(), p, null, null);
		Control<UIButton>("Decimal", p, ".", null, null);
		Control<UIButton>("Sign", p, "+/-", null, null);
		Control<UIButton>("Back", p, "<-", null, null);
		Button("Done", p, null, null);
		UIPicker picker = Add<UIPicker>("Picker", gui);
		picker.label = Label("Value", picker.gameObject, string.Empty);
		// Each button invokes the picker method of its own name: Previous, Next or Done.
		foreach (string key in new[] { "Previous", "Next", "Done" }) Button(key, picker.gameObject, picker, key);
		UIDatePicker datePicker = Add<UIDatePicker>("DatePicker", gui);
		datePicker.label = Label("Value", datePicker.gameObject, string.Empty);
		foreach (string key in new[] { "DayDown", "DayUp", "MonthDown", "MonthUp", "YearDown", "YearUp", "Done" }) Button(key, datePicker.gameObject, datePicker, key);
		// Set only after the last panel is made, so every panel is known to BringIn.
		manager.panels = s.panels.ToArray();

		// Prefabs: list rows, in no scene until a list copies them
		GameObject row = Row("CFRow", null);
		CFListItem cfItem = row.AddComponent<CFListItem>();
		cfItem.label = Label("Label", row, string.Empty);
		cfItem.tf = Field("Value", row).b;
		// The method name is set but there is no script, so the Remove key acts only through
		// delegates added to the copied button.
		cfItem.removeButton = Control<UIButton>("Remove", row, "Remove", null, "DeleteCF");
		cf.itemObj = row;

		row = Row("STORow", null);
		STOListItem stoItem = row.AddComponent<STOListItem>();
		stoItem.mytf = Field("Value", row);
		stoItem.tf = stoItem.mytf.b;
		stoItem.removeButton = Control<UIButton>("Remove", row, "Remove", null, "DeleteCF");
		sto.itemObj = row;

		row = Row("NPVRow", null);
		NPVListItem npvItem = row.AddComponent<NPVListItem>();
		npvItem.label = Label("Label", row, string.Empty);
		npvItem.tf = Field("Value", row).b;
		npvItem.removeButton = Control<UIButton>("Remove", row, "Remove", null, "DeleteCF");
		npv.itemObj = row;

		row = Row("LoanRow", null);
		LoanListItem loanItem = row.AddComponent<LoanListItem>();
		// The loan row's columns are buttons used as labels: no script and no method.
		loanItem.period = Button("Period", row, null, null);
		loanItem.interest = Button("Interest", row, null, null);
		loanItem.principal = Button("Principal", row, null, null);
		loanItem.balance = Button("Balance", row, null, null);
		loan.itemObj = row;

		easy.bgItem = Row("Filler", null);
		return s;
	}
}
