/*
 * Keeps a list of cash flows in which each row's Information holds its index, its display text and
 * its numeric value. NPV at the entered discount rate and IRR are recomputed after each add,
 * delete, edit or load. Flows are saved to and loaded from the npvSettings section of the shared
 * XML file, through delegates registered with ApplicationManager.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

public class NPVScript : MonoBehaviour {
	
	public UIScrollList list;
	public GameObject itemObj;
	
	public MyTextField valueText;
	public MyTextField nText;
	public MyTextField drText;
	public SpriteText irrText;
	public SpriteText npvText;
	
	public UIPanelManager panelManager;
	public UIPanelBase panel;
	
	private CalculatorParser calc;
	private CalculatorParser calculator
	{
		get{
			if(calc == null) 
				calc = new CalculatorParser();
			return calc;
		}
	}
	
	/// <summary>
	/// Values are returned in list order, so index 0 is the first cash flow that calculateNPV and
	/// calculateIRR receive.
	/// </summary>
	public List<double> getMenuList(){
		List<double> menuitems = new List<double>();
		for(int i = 0; i < list.Count ; i++)
		{
			IUIListObject listObject = list.GetItem(i);
            Information info = (Information)listObject.Data;
			menuitems.Add(info.vdouble);
		}
		return menuitems;
	}
	
	
	public void CalculateNPV()
    {   
		List<double> CF = getMenuList();
		npvText.Text = string.Format("{0:####0.##}", calculator.calculateNPV( drText.doubleValue, CF));
		irrText.Text = string.Format("{0:####0.##}", calculator.calculateIRR(CF))+"%";
    }
	
	public void Reset(){
		for(int i = list.Count; i >= 0; i--){
			list.RemoveItem(i, true);
		}
		
        CalculateNPV();
	}
	
	/// <summary>
	/// Rows after the removed one move up, so their pos and label are renumbered. For example,
	/// deleting row 1 of four relabels the old rows 2 and 3 as 1 and 2.
	/// </summary>
	public void DeleteCF(int index)
	{
		list.RemoveItem(index, true);
		for(int i = index; i < list.Count; i++){
			IUIListObject listObject = list.GetItem(i);
            Information info = (Information)listObject.Data;
			info.pos = i;
			listObject.Data = info;
			
			// Text updating
			SpriteText label = listObject.gameObject.GetComponentInChildren<SpriteText>();
			if(label != null)
			{
				label.Text = string.Empty+i;
			}   
		}
		
		CalculateNPV();
	}
	
	/// <summary>
	/// Adds nText copies of the same value, for example 500 with n = 3 gives three rows of 500. A
	/// count of 0 or unparsable text adds nothing but still recalculates.
	/// </summary>
	public void AddCF(){
		double value = valueText.doubleValue;
		int count = nText.intValue;
		for(int i = 0; i < count; i++){
			AddCF(value);
		}
		CalculateNPV();
	}
	
	public class Information{
		public int pos;
		public string value;
		public double vdouble;
		public NPVScript panel;
		/// <summary>
		/// When a row component is given, its text field commits straight into this object.
		/// </summary>
		public Information(int p, string v, double vdouble, NPVScript panel, NPVListItem item){
			pos = p;
			value = v;
			this.vdouble = vdouble;
			this.panel = panel;
			if(item != null) item.tf.SetCommitDelegate(valueChanged);
		}
		
		
		/// <summary>
		/// Text that fails to parse stores 0 as the value but keeps the raw text for display.
		/// </summary>
		public void valueChanged(IKeyFocusable obj){
			UITextField field = (UITextField)obj;
			double vdouble = 0;
            double.TryParse(field.Text, out vdouble);
            value = field.Text;
			this.vdouble = vdouble;
			panel.CalculateNPV();
		}
	}
	
	private void AddCF(double value)
	{
		
		// Values are shown with up to seven decimals. pos is list.Count - 1 after CreateItem,
		// which is the new row's index.
		string stringvalue = string.Format("{0:####0.#######}", value);
		IUIListObject listObject = list.CreateItem( itemObj );
		NPVListItem item = listObject.gameObject.GetComponentInChildren<NPVListItem>();
		
		listObject.Data = new Information(list.Count - 1, stringvalue, value, this, item);
		
		// Text updating
		if(item != null)
		{
			SpriteText label = listObject.gameObject.GetComponentInChildren<SpriteText>();
			label.Text = string.Empty+(list.Count - 1);
			item.tf.Text = ""+stringvalue;
		}
	}
	
	public void Awake()
	{	
		calculator.setDecimalFormat(2);
		drText.SetCommitDelegate(discountRateDelegate);
		
		ApplicationManager.AddSaveDelegate(saveFile);
		ApplicationManager.AddLoadDelegate(loadFile);
		ApplicationManager.AddResetDelegate(resetAll);
	}
	
	private void discountRateDelegate(MyTextField field){
		CalculateNPV();
	}
	
	public void resetAll(){
		Reset();
		transform.parent.gameObject.SetActiveRecursively(false);
	}
	
	public void loadFile(){
		XDocument doc = XDocument.Load(FileIO.filePath);
		
		XElement section = doc.Descendants("npvSettings").FirstOrDefault();
		if(section != null){
			// Reads n1 to nCount, where count is the number of child elements, and appends them
			// after any rows already in the list. A missing name adds a 0.
			int count = section.Elements().Count();
			for (int i = 1; i < count + 1; i++) {
				double value = 0;
				FileIO.getXmlVariable(section, "n"+i, ref value);
				AddCF(value);
			}
		}

		CalculateNPV();
	}
	
	void saveFile(){
		XDocument doc = XDocument.Load(FileIO.filePath);
		
		// Flows are stored as elements named "n" followed by the list index plus one, as loadFile
		// reads them; the section is emptied first so deleted flows do not come back.
		XElement section = FileIO.getOrCreateDescendent(doc,"npvSettings");
		section.RemoveNodes();
		for(int i = 0; i < list.Count; i++)
		{
			IUIListObject listObject = list.GetItem(i);
            Information info = (Information)listObject.Data;
			FileIO.setXmlVariable(section, "n"+(i+1), info.vdouble);
		}
		
		doc.Save(FileIO.filePath);
	}
}
