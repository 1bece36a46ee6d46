// The start: builds the scene, runs it on the Unity stand-in's player, and turns lines of standard
// input into touches. Standard output is the screen as text: each label, button and text field
// that changed or came into view, as `path: text`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	static Scene scene;
	static Dictionary<string, string> shown = new Dictionary<string, string>();

	public static void Main()
	{
		scene = Scene.Build();
		Player.Run(scene.gui);
		scene.panelManager.BringIn(scene.calculator, UIPanelManager.MENU_DIRECTION.Forwards);
		Settle();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			try { Do(line.Trim()); }
			catch (Exception e) { Debug.Log(e); }
			Settle();
		}
		if (!Application.quitting) Player.Pause(true);
	}

	static void Do(string line)
	{
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		if (words[0] == "type")
		{
			foreach (char key in rest)
				Tap("Keyboard/" + (key == '.' ? "Decimal" : key == '-' ? "Sign" : key.ToString()));
		}
		else if (words[0] == "drag" && words.Length > 2)
		{
			GameObject o = Find(rest.Substring(0, rest.LastIndexOf(' ')));
			if (o != null) o.GetComponent<UISlider>().Drag(float.Parse(words.Last(), CultureInfo.InvariantCulture));
		}
		else if (words[0] == "open")
		{
			scene.panelManager.BringIn(scene.panelManager.panels.First(p => p.gameObject.name == rest), UIPanelManager.MENU_DIRECTION.Auto);
		}
		else if (line == "pause")
		{
			Player.Pause(true);
			if (!Application.quitting) Player.Pause(false);
		}
		else if (line != string.Empty)
		{
			Tap(line);
		}
	}

	/// <summary>Does what a touch does to the control at that path.</summary>
	static void Tap(string path)
	{
		GameObject o = Find(path);
		if (o == null) return;
		if (o.GetComponent<UIButton>() != null) o.GetComponent<UIButton>().Tap();
		else if (o.GetComponent<UIStateToggleBtn>() != null) o.GetComponent<UIStateToggleBtn>().Tap();
		else if (o.GetComponent<UITextField>() != null) o.GetComponent<UITextField>().Tap();
		else o.GetComponent<UISlider>().Tap();
	}

	/// <summary>
	/// The first control in view whose path ends with these names: the last is the control's own,
	/// the others its ancestors' in order; a number also picks the list row at that index. None:
	/// it says so.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject o in scene.gui.Tree().Where(InView).Where(o => o.GetComponent<UIControl>() != null))
		{
			int i = names.Length - 1;
			for (GameObject at = o; at != null && i >= 0; at = Parent(at))
				if (Name(at) == names[i] || at.name == names[i]) i--;
				else if (at == o) break;
			if (i < 0) return o;
		}
		Console.WriteLine("no such control: " + path);
		return null;
	}

	static void Settle()
	{
		do Player.Frame(); while (Player.InvokePending);
		Dictionary<string, string> now = new Dictionary<string, string>();
		foreach (GameObject o in scene.gui.Tree().Where(InView))
		{
			SpriteText label = o.GetComponent<SpriteText>();
			UIControl control = o.GetComponent<UIControl>();
			if (label == null && (control == null || control is UISlider)) continue;
			string path = PathOf(o), before;
			now[path] = label != null ? label.Text : control.Text;
			if (!shown.TryGetValue(path, out before) || before != now[path])
				Console.WriteLine(path + ": " + now[path].Replace("\n", "\\n"));
		}
		shown = now;
	}

	static GameObject Parent(GameObject o)
	{
		return o.transform.parent == null ? null : o.transform.parent.gameObject;
	}

	static bool InView(GameObject o)
	{
		for (; o != null; o = Parent(o))
			if (!o.active) return false;
		return true;
	}

	/// <summary>A list row is named by its index.</summary>
	static string Name(GameObject o)
	{
		UIListItemContainer row = o.GetComponent<UIListItemContainer>();
		return row != null && Parent(o) != null && Parent(o).GetComponent<UIScrollList>() != null ? row.Index.ToString() : o.name;
	}

	static string PathOf(GameObject o)
	{
		string path = Name(o);
		for (o = Parent(o); o != null && o != scene.gui; o = Parent(o)) path = Name(o) + "/" + path;
		return path;
	}
}
