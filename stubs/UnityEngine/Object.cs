// Stand-in for the Unity engine (not the engine itself): objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool dead;

		public virtual string name { get; set; }

		internal virtual bool Dead => dead;

		// Unity's rule: a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.Dead, bNull = b is null || b.Dead;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>The object goes away, with its children, at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			// A component passed here is left in place, whereas Unity's Destroy would remove it
			// from its object.
			if (obj is GameObject go)
				Engine.destroyed.Add(go);
		}

		/// <summary>
		/// Only a GameObject can be cloned here, whereas Unity also takes a component and clones
		/// its object.
		/// </summary>
		public static Object Instantiate(Object original) => Engine.Clone((GameObject)original, null);
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone((GameObject)original, go => { go.transform.position = position; go.transform.rotation = rotation; });
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }

		internal override bool Dead => dead || go.Dead;

		public T GetComponent<T>() => go.GetComponent<T>();

		/// <summary>The engine's own work on this component once a frame.</summary>
		internal virtual void Tick(float deltaTime) { }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, prefab;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform), false);
			Engine.objects.Add(this);
		}

		internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;
		internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);
		/// <summary>In the scene (not a prefab), not destroyed and active: it gets messages.</summary>
		internal bool Live => !dead && Active && !Root.prefab;

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.Live && go.name == name);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), true);

		internal Component AddComponent(Type type, bool awaken)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type, awaken);
			var component = (Component)Activator.CreateInstance(type, true);
			component.go = this;
			components.Add(component);
			if (awaken)
				Engine.Awaken(this);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
	}

	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type) { this.type = type; }
	}
}
