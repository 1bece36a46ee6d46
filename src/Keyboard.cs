using UnityEngine;

/// <summary>
/// The app keypad: its keys fill the entry shown in a MyTextField, and Done commits it.
/// </summary>
public class Keyboard : MonoBehaviour {
	
	private static Keyboard instance;
	
	MyTextField field;
	int maxLength;
	bool decimals;
	bool staysShown;
	string entry = string.Empty;
	string decimalSeparator;
	
	public static Keyboard getInstance(){
		return instance;
	}
	
	void Awake(){
		instance = this;
		decimalSeparator = new CalculatorParser().displayDecimal();
		foreach(UIButton key in GetComponentsInChildren<UIButton>()){
			key.AddValueChangedDelegate(keyPressed);
		}
	}
	
	void Start(){
		// Starts hidden; ShowMe reveals it.
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// maxLength 0 means no limit; without decimals the decimal key does nothing.
	/// </summary>
	public void ShowMe(MyTextField field, int maxLength, bool decimals){
		ShowMe(field, maxLength, decimals, false);
	}
	
	/// <summary>
	/// With staysShown, Done commits the field and leaves the keypad for the caller to hide.
	/// </summary>
	public void ShowMe(MyTextField field, int maxLength, bool decimals, bool staysShown){
		this.field = field;
		this.maxLength = maxLength;
		this.decimals = decimals;
		this.staysShown = staysShown;
		entry = string.Empty;
		gameObject.SetActiveRecursively(true);
	}
	
	public void HideMe(){
		gameObject.SetActiveRecursively(false);
	}
	
	void keyPressed(IUIObject obj){
		string key = ((UIButton)obj).gameObject.name;
		if(key == "Done"){
			field.Text = entry;
			if(!staysShown) HideMe();
			return;
		}
		if(key == "Back"){
			if(entry.Length > 0) entry = entry.Substring(0, entry.Length-1);
		} else if(key == "Sign"){
			entry = entry.StartsWith("-") ? entry.Substring(1) : "-"+entry;
		} else if(maxLength == 0 || entry.Length < maxLength){
			if(key != "Decimal"){
				entry += key;
			} else if(decimals && !entry.Contains(decimalSeparator)){
				entry += decimalSeparator;
			}
		}
		// The field shows the entry as it is typed; only Done commits it.
		field.b.Text = entry;
	}
}
