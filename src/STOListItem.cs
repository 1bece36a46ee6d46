using UnityEngine;

/// <summary>
/// A row in the STO panel's list of stored numbers. In normal mode, tapping the row sends its
/// stored value to the panel through SetNumber. In editing mode, the remove button shows and the
/// field opens the keyboard.
/// </summary>
public class STOListItem : MonoBehaviour {
	public UITextField tf;
	public MyTextField mytf;
	
	STOPanelUI panel;
	public UIButton removeButton;
	
	bool editing = false;
	// Use this for initialization
	void Start () {
		panel = GameObject.Find("STOScriptHolder").GetComponent<STOPanelUI>();
		mytf.SetClickedDelegate(clicked);
		removeButton.scriptWithMethodToInvoke = this;
		removeButton.soundOnClick = GameObject.Find("GUI").audio;
		
		removeButton.gameObject.SetActiveRecursively(false);
		// Rows start outside editing mode with the remove button hidden.
		mytf.SetEditing(false);
	}
	
	public void Editing(bool editing){
		this.editing = editing;
		removeButton.gameObject.SetActiveRecursively(editing);
		mytf.SetEditing(editing);
	}
	
	public void clicked(MyTextField obj){
		UIListItemContainer item = gameObject.GetComponent<UIListItemContainer>();
		if (item.Data != null)
		{
			STOPanelUI.Information info = (STOPanelUI.Information)item.Data;
			panel.SetNumber(info.vdouble);
		}
	}
	
	public void DeleteCF(){
		panel.DeleteNumber(gameObject.GetComponent<UIListItemContainer>().Index);
	}
	
	void OnEnable(){
		// The stored editing flag is reapplied so a re-enabled row keeps its remove-button and
		// keyboard state.
		Editing(editing);
		UIListItemContainer item = gameObject.GetComponent<UIListItemContainer>();
	
		if (item.Data != null)
		{
			STOPanelUI.Information info = (STOPanelUI.Information)item.Data;
			tf.Text = info.value;
			tf.SetCommitDelegate(info.valueChanged);
		}
	}
}
