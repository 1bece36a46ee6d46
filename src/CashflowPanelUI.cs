/*
 * Keeps an editable list of cash-flow values under a header item at index 0, numbering the flows
 * from CF 0 and keeping each value in an Information object on its list item. A value reaches that
 * object when its item is added and again when its text field commits an edit, and getMenuList
 * reads the values back in list order. Awake registers save, load and reset delegates with
 * ApplicationManager, which write and read the values as n1, n2, ... under a cfSettings element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;


public class CashflowPanelUI : MonoBehaviour 
{
	public UIScrollList list;
	public GameObject itemObj;
	public GameObject header;
	public UITextField valueText;
	public TabsUI tabs;
	public UIPanelManager panelManager;
	public UIPanelBase panel;
	
	public List<double> getMenuList()
	{
		List<double> res=new List<double>();
		// Starts at 1 to skip the header, so the result is in CF order.
		for(int i=1;i<list.Count;i++)
		{
			IUIListObject item=list.GetItem(i);
			Information menuObj=(Information)item.Data;
			res.Add(menuObj.vdouble);
		}
		return res;
	}

	public void Reset()
	{
		// remove prev added screens
		for (int i = list.Count; i > 0; i--)
		{
			// i never reaches 0, so the header stays.
			list.RemoveItem(i, true);
		}
	}
	
	public void Done()
	{
		panelManager.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards);
		tabs.ShowMe();
	}
	
	public void DeleteCF(int index)
	{
		list.RemoveItem(index,true);
		// Items after the removed one shift down, so their pos and label are renumbered to match.
		// Example: the item now at list index 2 becomes CF 1.
		for(int i=index;i<list.Count;i++)
		{
			IUIListObject item=list.GetItem(i);
			Information screenObj=(Information)item.Data;
			screenObj.pos=i-1;
			item.Data=screenObj;
			SpriteText st=item.gameObject.GetComponentInChildren<SpriteText>();
			if(st!=null)
				st.Text="CF "+(i-1);
		}
	}
	
	public void AddCF()
	{
		IUIListObject item = list.CreateItem(itemObj);
		double aux=0;
		// A failed parse leaves 0, as in valueChanged.
		double.TryParse(valueText.Text, out aux);
		
		CFListItem litem=item.gameObject.GetComponentInChildren<CFListItem>();
		// With the header and the new item both counted, the first flow gets pos 0 and the label
		// CF 0.
		item.Data = new Information(list.Count - 2, valueText.Text,aux,this,litem);
		if(litem!=null)
		{
			SpriteText st=item.gameObject.GetComponentInChildren<SpriteText>();
			st.Text="CF "+(list.Count - 2);
			litem.tf.Text=valueText.Text;
		}
	}
	
	// Add item from the FILE
	private void AddCF(double value)
	{
		// The format has no group separators and keeps at most seven decimals.
		string texto=string.Format("{0:####0.#######}", value);
		
		IUIListObject item = list.CreateItem(itemObj);

		CFListItem litem=item.gameObject.GetComponentInChildren<CFListItem>();
		item.Data = new Information(list.Count - 2, texto, value,this,litem);
		
		if(litem!=null)
		{
			SpriteText st=item.gameObject.GetComponentInChildren<SpriteText>();
			st.Text="CF "+(list.Count - 2);
			litem.tf.Text=texto;
		}
	}
	
	
	public void Awake()
	{
		list.AddItem(header);
		ApplicationManager.AddSaveDelegate(saveFile);
		ApplicationManager.AddLoadDelegate(loadFile);
		ApplicationManager.AddResetDelegate(resetAll);
	}

	public void resetAll()
	{
		Reset();
		
		// Se esta reseteando la calculadora y, como no hay tiempo, hago esto:
		base.transform.parent.gameObject.SetActiveRecursively(false);
	}

	public void loadFile()
	{
		XDocument xDocument  = XDocument.Load(FileIO.filePath);
		XElement xSettings = (from c in xDocument.Descendants("cfSettings") select c).FirstOrDefault();
		if (xSettings != null)
		{
			// Reads n1 through nK, where K is the number of child elements, and appends each in
			// order.
			int cant=(from e in xSettings.Elements() select e).Count();
			for(int i=1;i<cant+1;i++)
			{
				double val=0.0;
				FileIO.getXmlVariable(xSettings,"n"+i,ref val);
				AddCF(val);
			}
		}
	}
	
	private void saveFile()
	{
		XDocument xDocument  = XDocument.Load(FileIO.filePath);
		XElement xSettings=FileIO.getOrCreateDescendent(xDocument,"cfSettings");
		// Emptied first, so deleted flows do not come back.
		xSettings.RemoveNodes();
		// Starts at 1 to skip the header, so n1 holds CF 0.
		for(int i=1;i<this.list.Count;i++)
		{
			IUIListObject item=list.GetItem(i);
			Information menuObj=(Information)item.Data;
			FileIO.setXmlVariable(xSettings,"n"+(i),menuObj.vdouble);
		}
		xDocument.Save(FileIO.filePath);
	}
	
	
	public class Information
	{
		public int pos;
		public string value;
		public double vdouble;
		public CashflowPanelUI panel;
		
		/// <summary>
		/// Hooks valueChanged to the item's text field, so later edits update this object.
		/// </summary>
		public Information(int p, string v,double vdouble,CashflowPanelUI panel,CFListItem item)
		{
			pos = p;
			value = v;
			this.vdouble=vdouble;
			this.panel=panel;
			if(item!=null)
				item.tf.SetCommitDelegate(valueChanged);
		}
		
		public void valueChanged(IKeyFocusable obj)
		{
			UITextField tf=(UITextField)obj;
			double d;
			// Text that does not parse is still stored, while the number becomes 0.
			if(!double.TryParse(tf.Text,out d)) d=0.0;
			value=tf.Text;
			vdouble=d;
		}
	}
}
