/*
 * Shows one cash flow row: on enable it fills the label, value text and commit callback from the
 * Information object in its container's Data. Its remove button calls DeleteCF on the panel found
 * on the "CFScriptHolder" object with the row's index.
 */
using UnityEngine;
using System;

public class CFListItem : MonoBehaviour {
	public SpriteText label;
	public UITextField tf;
	private CashflowPanelUI panel;
	public UIButton removeButton;
	// Use this for initialization
	void Start () {
		panel = GameObject.Find("CFScriptHolder").GetComponent<CashflowPanelUI>();
		removeButton.scriptWithMethodToInvoke = this;
		removeButton.soundOnClick = GameObject.Find("GUI").audio;
		
	}
	public void DeleteCF(){
		panel.DeleteCF(gameObject.GetComponent<UIListItemContainer>().Index);
	}

	void OnEnable(){
		UIListItemContainer contain = gameObject.GetComponent<UIListItemContainer>();
		
		if(contain.Data!=null){
			CashflowPanelUI.Information info = (CashflowPanelUI.Information)contain.Data;
			label.Text = "CF "+info.pos;
			tf.Text = info.value;
			// Committing the field hands its edit to the callback stored with this row's data.
			tf.SetCommitDelegate(info.valueChanged);
		}
	}
}
