// Stand-in for the Unity engine (UnityEngine): components and the messages Unity sends to scripts.
using System.Reflection;

namespace UnityEngine
{
	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		/// <summary>The copy that Instantiate makes; a control overrides it to copy what it owns.</summary>
		protected internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class MonoBehaviour : Component
	{
		static int created;
		internal int order = ++created;
		bool awake, enabled, started;

		protected internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.order = ++created;
			return copy;
		}

		/// <summary>Runs the named method, private ones too, after the delay on the frame clock.</summary>
		public void Invoke(string methodName, float time)
		{
			Player.Schedule(this, methodName, time);
		}

		/// <summary>Sends a message by name, private methods included, as Unity did.</summary>
		internal void Send(string message, params object[] args)
		{
			for (System.Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = System.Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == message && m.GetParameters().Length == args.Length);
				if (method == null) continue;
				try { method.Invoke(this, args); }
				catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
				return;
			}
		}

		internal bool Running { get { return enabled; } }

		internal void SetRunning(bool running)
		{
			if (running && !enabled)
			{
				enabled = true;
				if (!awake) { awake = true; Send("Awake"); }
				if (enabled) Send("OnEnable");
				if (!started) Player.pendingStarts.Add(this);
			}
			else if (!running && enabled)
			{
				enabled = false;
				Send("OnDisable");
			}
		}

		internal void RunStart()
		{
			if (started || !enabled) return;
			started = true;
			Send("Start");
		}
	}
}
