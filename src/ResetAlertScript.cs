using UnityEngine;

/// <summary>
/// Asks before the Settings reset: OK resets every panel, Cancel changes nothing.
/// </summary>
public class ResetAlertScript : MonoBehaviour {
	
	public void Start () {
		gameObject.SetActiveRecursively(false);
	}
	
	public void ShowMe() {
		gameObject.SetActiveRecursively(true);
	}
	
	public void leftPressed () {
		gameObject.SetActiveRecursively(false);
	}
	
	public void rightPressed () {
		ApplicationManager.ForceReset();
		gameObject.SetActiveRecursively(false);
	}
	
}
