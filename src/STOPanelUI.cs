/*
 * Keeps a list of stored numbers in menulist and shows them as rows of a scroll list, each row
 * carrying an Information object with its index, text and value. Rows are only built while the
 * object is active: AddNumber appends to menulist at once, and OnEnable builds rows for any values
 * past the current row count. In edit mode a committed text field writes its parsed value back
 * into menulist at the row's index, so DeleteNumber must renumber later rows. The numbers are
 * saved to and loaded from the stoSettings section of the shared file as n0, n1 and so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;


public class STOPanelUI : MonoBehaviour
{	
	public UIScrollList list;
	public GameObject itemObj;
	public TabsUI tabs;
	public CalculatorPanelUI calculator;
	public UIPanelManager panelManager;
	public UIPanelBase panel;
	public UIButton editButton;
	public class Information {
		public int pos;
		public string value;
		public double vdouble;
		public STOPanelUI panel;
		
		public Information (int p, string v, double vdouble, STOPanelUI panel, STOListItem item) {
			this.pos = p;
			this.value = v;
			this.vdouble = vdouble;
			this.panel = panel;
			
			
			if (item != null)
			 item.tf.SetCommitDelegate(this.valueChanged);
		}
		

		/// <summary>
		/// On commit, stores the raw text and its parsed value; text that does not parse puts 0 in
		/// menulist, while the typed text is still kept as the row's value.
		/// </summary>
		public void valueChanged(IKeyFocusable obj) {
			UITextField field = (UITextField)obj;
			double value1 = 0;
			double.TryParse(field.Text,out value1);
			value = field.Text;
			vdouble = value1;
			panel.menulist[pos] = value1;
		}

	}
	
	bool editing = false;

	public List<double> menulist = new List<double>();
	
	public void Edit() {
		SetEditing(!editing);
	}
	
	private void SetEditing(bool editing) {
		this.editing = editing;
		editButton.Text = editing ? "Stop Editing" : "Edit";
		editButton.spriteText.SetCharacterSize(editing ? 18 : 30);
		
		
		
		// On every switch, each row's field is rewritten from its stored text.
		for (int i = 0 ; i < list.Count; ++i) {
			IUIListObject item = list.GetItem(i);
			Information info = (Information)item.Data;
			STOListItem stoListItem = item.gameObject.GetComponentInChildren<STOListItem>();
			
			if (stoListItem != null) {
				stoListItem.Editing(editing);
				stoListItem.tf.Text = info.value;
				
				if(editing)
					stoListItem.tf.SetCommitDelegate(info.valueChanged);
			}
		}
	}
	
	public void DisableEditing() {
		SetEditing(false);
	}
	
	public void Cancel() {
		SetEditing(false);
		panelManager.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards);
		tabs.ShowMe();
	}
	
	public void SetNumber(double number) {
		calculator.setNumber(number);
		SetEditing(false);
		panelManager.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards);
		tabs.ShowMe();
	}
	
	public void DeleteNumber(int index) {
		list.RemoveItem(index, true);
		menulist.RemoveAt(index);
		
		// Rows after the removed one shift down by one, so their pos is set to the new index;
		// otherwise later edits would write to the wrong menulist slot.
		for (int i = index ; i < list.Count; ++i) {
			IUIListObject item = list.GetItem(i);
			Information info = (Information)item.Data;
			info.pos = i;
			item.Data = info;
		}
	}
	
	void OnEnable() {
		// Starts at the current row count, so only values added while inactive get new rows.
		for (int i = list.Count; i < menulist.Count; ++i) {
			AddToList(menulist[i]);
		}
		
		
		this.Invoke("DisableEditing",.3f);
	}
	
	private void AddToList(double value) {
		IUIListObject item = list.CreateItem(itemObj);
		STOListItem stoListItem = item.gameObject.GetComponentInChildren<STOListItem>();
		// CreateItem has already added the row, so Count-1 is its index; for example, the first
		// row gets pos 0. The format shows up to seven decimals, so 2.5 becomes "2.5".
		item.Data = new Information(list.Count-1,String.Format("{0:####0.#######}",value),value,this,stoListItem);
		
		if (stoListItem != null) {
			stoListItem.tf.Text = ((Information)item.Data).value;
		}
	}
	
	public void AddNumber(double value) {
		menulist.Add(value);
		
		if (gameObject.active) {
			AddToList(value);
		}

	}
	
	
	public void Awake() {
		ApplicationManager.AddSaveDelegate(saveFile);
		ApplicationManager.AddLoadDelegate(loadFile);
		ApplicationManager.AddResetDelegate(resetAll);
	}
	
	public void resetAll() {
		list.ClearList(true);
		menulist.Clear();
		transform.parent.gameObject.SetActiveRecursively(false);
	}

	
	public void loadFile() {    
	    XDocument document = XDocument.Load(FileIO.filePath);
	    XElement stoSettings = document.Descendants("stoSettings").FirstOrDefault();
		if (stoSettings != null)
		{
			Debug.Log(stoSettings.ToString());
			// The number of child elements sets how many keys are read, n0 up to one less than
			// that count.
			int numberofelements = stoSettings.Elements().Count();
			for (int i = 0; i < numberofelements; ++i) {
				double v = 0;
				FileIO.getXmlVariable(stoSettings,"n" + i,ref v);
				AddNumber(v);
			}
		}
	}

	void saveFile () {
	    XDocument document = XDocument.Load(FileIO.filePath);
		XElement stoSettings = FileIO.getOrCreateDescendent(document, "stoSettings");

		// Saves from menulist, which also holds the values not yet turned into rows; the section is
		// emptied first, so deleted numbers do not come back.
		stoSettings.RemoveNodes();
		for (int i = 0 ; i < menulist.Count; ++i) {
			FileIO.setXmlVariable(stoSettings,"n"+i,menulist[i]);
		}
		Debug.Log(document.ToString ());
		document.Save(FileIO.filePath);
	}
}
