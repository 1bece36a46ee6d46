// Stand-in for the EZ GUI library: the controls the scripts use, written from how they call them.
// A tap or drag comes from host/ (or a test), as a touch on the screen did.
using UnityEngine;

public interface IUIObject { }

public interface IKeyFocusable { }

public class SpriteText : MonoBehaviour
{
	public string Text = string.Empty;
	public float characterSize = 30f;

	public void SetCharacterSize(float size) { characterSize = size; }
}

/// <summary>What every control shares: its text, and the method it invokes on a script.</summary>
public abstract class UIControl : MonoBehaviour, IUIObject
{
	public SpriteText spriteText = new SpriteText();
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;

	public string Text
	{
		get { return spriteText.Text; }
		set { spriteText.Text = value; }
	}

	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Send(methodToInvoke);
	}

	protected internal override Component Copy()
	{
		UIControl copy = (UIControl)base.Copy();
		copy.spriteText = (SpriteText)spriteText.Copy();
		return copy;
	}
}

public class UIButton : UIControl
{
	public delegate void ValueChangedDelegate(IUIObject obj);

	public AudioSource soundOnClick;
	ValueChangedDelegate changed;

	public void AddValueChangedDelegate(ValueChangedDelegate del) { changed += del; }

	public void Tap()
	{
		if (soundOnClick != null) soundOnClick.Play();
		if (changed != null) changed(this);
		InvokeMethod();
	}
}

public class UIStateToggleBtn : UIControl
{
	public int StateNum { get; private set; }

	/// <summary>Changes the state without calling anything.</summary>
	public void SetToggleState(int state) { StateNum = state; }

	public void Tap()
	{
		StateNum = 1 - StateNum;
		InvokeMethod();
	}
}

public class UITextField : UIControl, IKeyFocusable
{
	public delegate void CommitDelegate(IKeyFocusable control);
	public delegate void FocusDelegate(UITextField field);

	/// <summary>0 is no limit.</summary>
	public int maxLength;
	CommitDelegate commit;
	FocusDelegate focus;

	public void SetCommitDelegate(CommitDelegate del) { commit = del; }

	public void SetFocusDelegate(FocusDelegate del) { focus = del; }

	public void Commit()
	{
		if (commit != null) commit(this);
	}

	public void Tap()
	{
		if (focus != null) focus(this);
	}
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { TAP, RELEASE, RELEASE_OFF }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

/// <summary>The knob of the slider on the same object.</summary>
public class UIScrollKnob : MonoBehaviour, IUIObject
{
	public UISlider GetSlider() { return GetComponent<UISlider>(); }
}

public class UISlider : UIControl
{
	public delegate void InputDelegate(ref POINTER_INFO ptr);

	float value;
	InputDelegate input;

	/// <summary>From 0 to 1; each change invokes the slider's method on its script.</summary>
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp(value, 0, 1);
			if (v == this.value) return;
			this.value = v;
			InvokeMethod();
		}
	}

	public void AddInputDelegate(InputDelegate del) { input += del; }

	public void Tap() { Send(POINTER_INFO.INPUT_EVENT.TAP); }

	/// <summary>The knob dragged to a value, then let go.</summary>
	public void Drag(float to)
	{
		Value = to;
		Send(POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = GetComponent<UIScrollKnob>() };
		if (input != null) input(ref ptr);
	}
}
