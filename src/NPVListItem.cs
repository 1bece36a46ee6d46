/*
 * One cash-flow row in the NPV list. It finds NPVScript on the object named "NPVScriptHolder",
 * forwards the remove button to DeleteCF with its own list index, and restores its label and value
 * from the row's Information on enable.
 */
using UnityEngine;

public class NPVListItem : MonoBehaviour {
	
	public SpriteText label;
	public UITextField tf;
	
	NPVScript panel;
	public UIButton removeButton;
	
	// Use this for initialization
	void Start () {
		panel = GameObject.Find("NPVScriptHolder").GetComponent<NPVScript>();
		removeButton.scriptWithMethodToInvoke = this;
		removeButton.soundOnClick = GameObject.Find("GUI").audio;
	}
	 
	public void DeleteCF(){
		panel.DeleteCF(gameObject.GetComponent<UIListItemContainer>().Index);
	}
	
	/// <summary>
	/// Rebinding the commit delegate to this row's Information means an edit updates that row's
	/// stored value and recomputes NPV.
	/// </summary>
	void OnEnable(){
		UIListItemContainer item = gameObject.GetComponent<UIListItemContainer>();

		if (item.Data != null)
		{
			NPVScript.Information info = (NPVScript.Information)item.Data;
			label.Text = string.Empty+info.pos;
			tf.Text = info.value;
			tf.SetCommitDelegate(info.valueChanged);
		}
	}
}
