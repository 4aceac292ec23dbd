// Stand-in for Unity's engine (UnityEngine), written for this project: the scene's objects,
// components and transforms, doing only what the game's code calls. Unity itself can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		internal bool destroyed;

		public static implicit operator bool(Object o){
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// A GameObject leaves the scene with its children, and its MonoBehaviours hear OnDestroy;
		// a Component leaves its GameObject.
		public static void Destroy(Object o){
			if(!o)
				return;
			// Destruction happens at once here; Unity only carries it out after the current Update
			// loop.
			o.destroyed = true;
			var component = o as Component;
			if(component != null){
				component.gameObject.components.Remove(component);
				return;
			}
			var go = (GameObject)o;
			foreach(Transform child in go.transform)
				Destroy(child.gameObject);
			go.transform.parent = null;
			GameObject.live.Remove(go);
			foreach(var c in go.components){
				c.destroyed = true;
				if(c is MonoBehaviour)
					c.GetType().GetMethod("OnDestroy", Type.EmptyTypes)?.Invoke(c, null);
			}
		}

		public static Object[] FindObjectsOfType(Type type){
			// Components of inactive GameObjects are found too, unlike Unity's FindObjectsOfType.
			var found = GameObject.live.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
			var result = System.Array.CreateInstance(type, found.Length);
			System.Array.Copy(found, result, found.Length);
			return (Object[])result;
		}

		internal static Type findType(string name, Type baseType){
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
				.FirstOrDefault(t => t != null && !t.IsAbstract && baseType.IsAssignableFrom(t));
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> live = new List<GameObject>();

		internal List<Component> components = new List<Component>();

		public int layer;

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object"){}

		public GameObject(string name){
			this.name = name;
			this.transform = (Transform)this.AddComponent(typeof(Transform));
			live.Add(this);
		}

		/// <summary>
		/// Only this flag changes: unlike Unity, children still count as active and no OnEnable or
		/// OnDisable runs.
		/// </summary>
		public void SetActive(bool value){ this.activeSelf = value; }

		public Component GetComponent(Type type){
			return this.components.FirstOrDefault(type.IsInstanceOfType);
		}

		public Component GetComponent(string type){
			return this.components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public Component AddComponent(Type type){
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			this.components.Add(component);
			return component;
		}

		public Component AddComponent(string type){
			return this.AddComponent(findType(type, typeof(Component)));
		}

		public Renderer renderer { get { return this.GetComponent(typeof(Renderer)) as Renderer; } }
		public Collider collider { get { return this.GetComponent(typeof(Collider)) as Collider; } }
		public Camera camera { get { return this.GetComponent(typeof(Camera)) as Camera; } }

		public static GameObject Find(string name){
			// Tests activeSelf only, so a child of an inactive parent is still found; Unity finds
			// only objects active in the hierarchy.
			return live.FirstOrDefault(g => g.activeSelf && g.name == name);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return this.gameObject.transform; } }

		public override string name { get { return this.gameObject.name; } set { this.gameObject.name = value; } }

		public bool active { get { return this.gameObject.activeSelf; } }

		public Component GetComponent(Type type){ return this.gameObject.GetComponent(type); }

		public Component GetComponent(string type){ return this.gameObject.GetComponent(type); }

		public Component[] GetComponentsInChildren(Type type){
			var found = this.gameObject.components.Where(type.IsInstanceOfType).ToList();
			foreach(Transform child in this.transform)
				found.AddRange(child.GetComponentsInChildren(type));
			return found.ToArray();
		}

		public Renderer renderer { get { return this.gameObject.renderer; } }
		public Collider collider { get { return this.gameObject.collider; } }
		public GUIText guiText { get { return this.GetComponent(typeof(GUIText)) as GUIText; } }
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {}

	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(string className){
			var type = findType(className, typeof(ScriptableObject));
			return type == null ? null : (ScriptableObject)Activator.CreateInstance(type);
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;

		public Vector3 localScale = new Vector3(1, 1, 1);

		Transform parentTransform;

		List<Transform> children = new List<Transform>();

		public Vector3 position {
			// Parent's position plus the local offset, ignoring the parent's scale; Unity's world
			// position also applies the parent's scale and rotation.
			get { return this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition; }
			set { this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position; }
		}

		public Transform parent {
			get { return this.parentTransform; }
			set {
				var world = this.position;
				this.parentTransform?.children.Remove(this);
				this.parentTransform = value;
				value?.children.Add(this);
				this.position = world;
			}
		}

		public IEnumerator GetEnumerator(){ return this.children.ToList().GetEnumerator(); }
	}
}
