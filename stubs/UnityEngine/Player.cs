// Stand-in for the Unity engine (UnityEngine): the player loop, a small API of this stand-in's own
// for host/ and the tests: run a built scene, advance frames and pause or resume the app.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Seconds on the frame clock for one frame.</summary>
		public const float frameTime = 0.02f;
		public static float time { get; private set; }
		internal static GameObject root;
		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();

		/// <summary>
		/// Every Awake and OnEnable of the active objects, then every Start in creation order,
		/// repeated until no Start is pending.
		/// </summary>
		public static void Run(GameObject scene)
		{
			root = scene;
			foreach (GameObject o in scene.Tree().ToList()) o.Refresh();
			RunStarts();
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				List<MonoBehaviour> starts = pendingStarts.OrderBy(b => b.order).ToList();
				pendingStarts.Clear();
				foreach (MonoBehaviour b in starts) b.RunStart();
			}
		}

		public static bool InvokePending { get { return invokes.Count > 0; } }

		/// <summary>One frame: pending Starts, the Invokes that are due, then Update.</summary>
		public static void Frame()
		{
			time += frameTime;
			RunStarts();
			foreach (var due in invokes.Where(i => i.Key <= time + frameTime / 2).OrderBy(i => i.Key).ToList())
			{
				invokes.Remove(due);
				due.Value.Key.Send(due.Value.Value);
			}
			foreach (MonoBehaviour b in Behaviours()) b.Send("Update");
		}

		/// <summary>The app leaves (true) or comes back (false): OnApplicationPause to every script.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours()) b.Send("OnApplicationPause", paused);
		}

		internal static void Schedule(MonoBehaviour behaviour, string method, float delay)
		{
			invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(time + delay, new KeyValuePair<MonoBehaviour, string>(behaviour, method)));
		}

		/// <summary>Stops the object and takes it out of the scene.</summary>
		public static void Destroy(GameObject o)
		{
			o.SetActiveRecursively(false);
			o.transform.parent = null;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return root.Tree().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.Running).ToList();
		}
	}
}
