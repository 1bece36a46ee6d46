using UnityEngine;

/// <summary>
/// Stretches the GUI horizontally so layouts built for a 0.6 width/height ratio keep their
/// proportions.
/// </summary>
public class GUIInit : MonoBehaviour {

	public Transform gui;
	
	float h;
	float w;
	
	private static float standardRatio = 0.6f;
	// Use this for initialization
	void Start () {
		h = Screen.height;
		w = Screen.width;
		
		// x scale is (w/h)/0.6. For example, 640x960 gives 0.667/0.6 ≈ 1.11.
		gui.localScale = new Vector3(w/h/standardRatio,1f,1f);
	}
	
	// Update is called once per frame
	void Update () {
		// The scale is recomputed only when the screen size changes, such as on rotation.
		if(h != Screen.height || w != Screen.width){
			h = Screen.height;
			w = Screen.width;
			gui.localScale = new Vector3(w/h/standardRatio,1f,1f);
		}
	}
}
