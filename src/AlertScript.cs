/*
 * Fills in an alert panel's title and caption and shows it; the panel starts hidden and hides
 * again when rightPressed runs.
 */
using UnityEngine;

public class AlertScript : MonoBehaviour {
	
	public UIButton right;
	public SpriteText title;
	public SpriteText caption;
	
	public AlertScript () {
	}
	
	public void Start () {
		// Hides the children too, so nothing appears until ShowMe.
		gameObject.SetActiveRecursively(false);
	}
	
	public void ShowMe(string title, string caption) {
		this.title.Text = title;
		this.caption.Text = caption;
		gameObject.SetActiveRecursively(true);
	}
	
	public void rightPressed () {
		gameObject.SetActiveRecursively(false);
	}
	
}
