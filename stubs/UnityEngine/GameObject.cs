// Stand-in for the Unity engine (UnityEngine): only the members that the scripts, the EZ GUI
// stand-in and host/ call, with Unity 3 semantics: `active` is each object's own flag.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform(this);
		}

		/// <summary>The object's own flag: a child may be active under an inactive parent.</summary>
		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; Refresh(); }
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToList())
				child.gameObject.SetActiveRecursively(state);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>Depth first, the object itself first; only objects whose own flag is active.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return Tree().Where(o => o.active).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Refresh();
			return component;
		}

		/// <summary>The object and all below it, depth first: this stand-in's own, for host/.</summary>
		public IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject o in child.gameObject.Tree())
					yield return o;
		}

		internal bool InScene
		{
			get
			{
				Transform t = transform;
				while (t.parent != null) t = t.parent;
				return Player.root != null && t == Player.root.transform;
			}
		}

		/// <summary>Sends Awake, OnEnable or OnDisable as the object starts or stops running.</summary>
		internal void Refresh()
		{
			bool running = activeSelf && InScene;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				b.SetRunning(running);
		}

		/// <summary>The first active object of that name in the scene; prefabs are not seen.</summary>
		public static GameObject Find(string name)
		{
			if (Player.root == null) return null;
			return Player.root.Tree().FirstOrDefault(o => o.active && o.name == name);
		}

		/// <summary>
		/// Copies an object, its children and components. A copied field that pointed into the
		/// original points to the copy. The copy is in no scene until it is given a parent there.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = Copy(original, null, map);
			foreach (Component component in map.Values.OfType<Component>())
				for (System.Type type = component.GetType(); type != null; type = type.BaseType)
					foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(component);
						if (value != null && map.ContainsKey(value)) field.SetValue(component, map[value]);
					}
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.parent = parent;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component component in original.components)
			{
				Component c = component.Copy();
				c.gameObject = copy;
				copy.components.Add(c);
				map[component] = c;
			}
			foreach (Transform child in original.transform.children)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public class Transform
	{
		public readonly GameObject gameObject;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		internal Transform(GameObject gameObject) { this.gameObject = gameObject; }

		/// <summary>Moving an object into the scene starts it, as Instantiate under a parent did.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				foreach (GameObject o in gameObject.Tree()) o.Refresh();
			}
		}
	}
}
