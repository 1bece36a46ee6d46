/*
 * Shows or hides this object together with all its children.
 */
using UnityEngine;

public class TabsUI : MonoBehaviour
{
	public TabsUI () {
	}

	public void HideMe() {
		gameObject.SetActiveRecursively(false);
	}

	public void ShowMe() {
		gameObject.SetActiveRecursively(true);
	}
}
