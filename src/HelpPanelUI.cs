/*
 * Fills the help panel's three labels with credits and the running version from
 * ApplicationManager. It shows a link and a contact address in two text fields, and tapping the
 * first field opens the tutorial page in the browser.
 */
using UnityEngine;

public class HelpPanelUI : MonoBehaviour {
	
	public UITextField tf;
	public UITextField tf2;
	
	public SpriteText st;
	public SpriteText st2;
	public SpriteText st3;

	public void clicked(UITextField field){
		Application.OpenURL("http://calc-tutorial.example/help");
	}
	
    void Awake()
    {
		st.Text = "Financial Calculator\nv"+ApplicationManager.version+"\nby\nAlex Morgan\n\nOnline Tutorial\nat";
		st2.Text = "icons by Sam Porter / glyphish.com\n\nBugs/Requests";
		st3.Text = "Also write to me if you want to see/translate it to\nyour language\n\nDeutsch by Daniel Ruiz\nChinese by Lin Chen";
		
		tf.Text = "[#0000AA]http://calc-tutorial.example/help";
		// The field's focus delegate opens the page instead of allowing text entry.
		tf.SetFocusDelegate(clicked);
		tf2.Text = "[#0000AA]author@calc-tutorial.example";
	}
}
