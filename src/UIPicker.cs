using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Called when a picker closes, with what it shows.
/// </summary>
public delegate void UIPickerClosedDelegate(List<string> value);

/// <summary>
/// Picks one value of a list: Previous and Next move the selection, Done hands it on.
/// </summary>
public class UIPicker : MonoBehaviour {
	
	public SpriteText label;
	
	private static UIPicker instance;
	
	protected UIPickerClosedDelegate closedDelegate;
	List<string> values;
	int selected;
	
	public static UIPicker getInstance(){
		return instance;
	}
	
	protected virtual void Awake(){
		instance = this;
	}
	
	void Start(){
		// Starts hidden; ShowMe reveals it.
		gameObject.SetActiveRecursively(false);
	}
	
	public void SetClosedDelegate(UIPickerClosedDelegate del){
		closedDelegate = del;
	}
	
	/// <summary>
	/// The first value is selected when current is not among them.
	/// </summary>
	public void ShowMe(List<string> values, string current){
		this.values = values;
		selected = Math.Max(values.IndexOf(current), 0);
		Show();
	}
	
	public void Previous(){
		selected = Math.Max(selected-1, 0);
		Show();
	}
	
	public void Next(){
		selected = Math.Min(selected+1, values.Count-1);
		Show();
	}
	
	protected void Show(){
		label.Text = string.Join(" ", Shown().ToArray());
		gameObject.SetActiveRecursively(true);
	}
	
	protected virtual List<string> Shown(){
		return new List<string> { values[selected] };
	}
	
	public virtual void Done(){
		gameObject.SetActiveRecursively(false);
		if(closedDelegate != null){
			closedDelegate(Shown());
		}
	}
}
