/*
 * Wraps a UITextField so that taps open the app's own numeric keyboard rather than editing text
 * directly. Setting Text commits the field and calls the single commit delegate, which is how
 * panels recalculate.
 */
using UnityEngine;

public delegate void MyTextFieldCommitDelegate(MyTextField field);
public delegate void MyTextFieldClickedDelegate(MyTextField field);

public class MyTextField : MonoBehaviour {
	public UITextField b;
	public bool decimals = true;
	
	AudioSource audio;
	
	protected MyTextFieldCommitDelegate commitDelegate;
	protected MyTextFieldClickedDelegate clickedDelegate;
	
	bool editing = true;

    public string Text
    {
        get { return b.Text; }
        // Any code that assigns Text also fires the commit delegate, not only user input.
        set {
			b.Text = value;
			b.Commit();
			if(commitDelegate != null){
				commitDelegate(this);
			}
		}
    }
	
	/// <summary>
	/// Parses with the current culture and returns 0 for empty or unparsable text.
	/// </summary>
	public double doubleValue{
		get{
			double value = 0;
			double.TryParse(Text, out value);
			return value;
		}
	}
	
	public int intValue{
		get{
			int value = 0;
			int.TryParse(Text, out value);
			return value;
		}
	}
	
	/// <summary>
	/// Only one delegate is held, and a later call replaces the earlier one.
	/// </summary>
	public void SetCommitDelegate(MyTextFieldCommitDelegate del){
		commitDelegate = del;
	}
	
	void Awake(){
		b.SetFocusDelegate(enterNumbers);
		// The click sound comes from the AudioSource on the scene object named "GUI".
		audio = GameObject.Find("GUI").audio;
	}
	
	public void SetClickedDelegate(MyTextFieldClickedDelegate value){
		clickedDelegate = value;
	}
	
	public void SetEditing(bool editing){
		this.editing = editing;
	}

	/// <summary>
	/// While editing is on, focus plays the sound and opens the keyboard with the field's maxLength
	/// and the decimals flag. When editing is off, it only reports the tap to the clicked delegate.
	/// </summary>
	public void enterNumbers(UITextField obj){
		if(editing){
			audio.Play();
	        Keyboard.getInstance().ShowMe(this, b.maxLength, decimals);
		}else{
			if(clickedDelegate != null){
				clickedDelegate(this);
			}
		}
    }
}
