/*
 * Pop-up that asks for one or two rates and passes them to the calculator panel. With no second
 * field it calls calculateNPV, and with one it calls calculateICONV. It starts hidden and closes
 * itself and the keyboard on either button.
 */
using UnityEngine;

public class PopUpScript : MonoBehaviour {
	
	public CalculatorPanelUI calculator;
	public UITextField tf;
	public MyTextField mytf;
	public UITextField tf2;
	public MyTextField mytf2;
	public UIButton left;
	public UIButton right;
	
	AudioSource audio;
	public void Start(){
		// The focus handlers and the sound are wired only in the two-field layout.
		if(tf2 != null){
			tf.SetFocusDelegate(setFocus1);
			tf2.SetFocusDelegate(setFocus2);
			
			audio = GameObject.Find("GUI").audio;
		}
		gameObject.SetActiveRecursively(false);
	}
	
	public void setFocus1(UITextField obj){
		audio.Play();
		Keyboard.getInstance().ShowMe(mytf, 0, true, true);
	}
	
	public void setFocus2(UITextField obj){
		audio.Play();
		Keyboard.getInstance().ShowMe(mytf2, 0, true, true);
	}

    public void ShowMe()
    {
		// The first field is switched out of editing mode, so its own tap handler does not open
		// the keyboard again, and the keyboard is opened for it directly here.
		mytf.SetEditing(false);
        Keyboard.getInstance().ShowMe(mytf, 0, true, true);
        gameObject.SetActiveRecursively(true);
    }
	
	public void leftPressed() {
		Keyboard.getInstance().HideMe();
        gameObject.SetActiveRecursively(false);
    }
	
	public void rightPressed(){
		// A rate that cannot be parsed is passed on as 0.
		double iy1 = 0;
		double.TryParse(mytf.Text, out iy1);
		
		if(tf2 == null){
			calculator.calculateNPV(iy1);
		}else{
			double iy2 = 0;
			double.TryParse(mytf2.Text, out iy2);
			calculator.calculateICONV(iy1, iy2);
		}
		Keyboard.getInstance().HideMe();
		gameObject.SetActiveRecursively(false);
	}
}
