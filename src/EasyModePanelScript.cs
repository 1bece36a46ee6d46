/*
 * Menu of financial calculators: each public method slides one panel in through the shared panel
 * manager, with the direction left on Auto. Awake fills the scroll list once: it first adds the
 * header objects that already exist, then appends rows built from the background template.
 */
using UnityEngine;

public class EasyModePanelScript : MonoBehaviour {
	public UIScrollList list;
	public GameObject[] existingHeaders;
	public GameObject bgItem;
	
	public UIPanelManager panelManager;
	public UIPanelBase tvmpanel;
	public UIPanelBase annuityPanel;
	public UIPanelBase perpetuityPanel;
	public UIPanelBase npvPanel;
	public UIPanelBase loanAmortizationPanel;
	public UIPanelBase bondsPanel;
		
	public void TVM(){
		panelManager.BringIn(tvmpanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void GrowingAnnuity(){
		panelManager.BringIn(annuityPanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void Bonds(){
		panelManager.BringIn(bondsPanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void GrowingPerpetuity(){
		panelManager.BringIn(perpetuityPanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void NPV(){
		panelManager.BringIn(npvPanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void LoanAmortization(){
		panelManager.BringIn(loanAmortizationPanel, UIPanelManager.MENU_DIRECTION.Auto);
	}
	
	public void Awake(){
		foreach(GameObject go in existingHeaders){
			list.AddItem(go);
		}
		
		// Five copies of the background template are appended after the headers, so the headers
		// stay at the top of the list.
		for(int i = 0; i < 5; i++){
			list.CreateItem(bgItem);
		}
	}
}
