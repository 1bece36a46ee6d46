/*
 * Static hub for save, load and reset: components add handlers to the multicast delegates, and the
 * Force methods, Start and OnApplicationPause invoke them. Start runs the load handlers once, so
 * handlers added in Awake are in place first. A global sound flag sets the volume of the audio on
 * the object named "GUI".
 */
using UnityEngine;

public delegate void SaveDelegate();
public delegate void LoadDelegate();
public delegate void ResetDelegate();

public class ApplicationManager : MonoBehaviour {
	
	protected static SaveDelegate saveDelegate;
	protected static ResetDelegate resetDelegate;
	protected static LoadDelegate loadDelegate;
	public static string version = "2.0";
	public static bool QuitOnExit = false, SaveOnExit = true;
	private static bool sound = true;
	public static  bool SoundEnabled{
		get{ return sound;}
		set {
			// Returns on an unchanged value, so the object lookup only runs on a real change.
			if(sound == value) return;
			sound = value;
			GameObject.Find("GUI").audio.volume = sound?1.0f:0.0f;
		}
	}
	
	void Start(){
		if(iPhoneUtils.isApplicationGenuineAvailable && !iPhoneUtils.isApplicationGenuine){
			Application.OpenURL("http://calculator.example/get");
		}
		// Loading is also gated on SaveOnExit, so turning off saving skips loading as well.
		if(SaveOnExit && loadDelegate!=null){
			loadDelegate();
		}
	}
	
	public static void AddResetDelegate(ResetDelegate del){
		resetDelegate += del;
	}
	public static void AddSaveDelegate(SaveDelegate del){
		saveDelegate += del;
	}
	public static void AddLoadDelegate(LoadDelegate del){
		loadDelegate += del;
	}
	public static void ForceSave(){
		if(saveDelegate!=null)
			saveDelegate();
	}
	public static void ForceReset(){
		if(resetDelegate!=null)
			resetDelegate();
	}
	void OnApplicationPause(bool quit){
		Debug.Log("exiting:"+quit);
		// The flag is true when the app pauses and false when it resumes; only pausing saves and,
		// if set, quits.
		if( quit ){
			if(SaveOnExit && saveDelegate!=null){
				saveDelegate();
			}
			if(QuitOnExit) Application.Quit();
		}
	}
}
