// Plain stand-in of the Unity engine: the object model (Object, GameObject, Component, Behaviour, Transform, attributes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Fields are copied by this stub's own rule: every instance field declared in the stub
	/// assembly's types, and elsewhere only public fields of the types Serialized accepts. Unity
	/// also copies private fields marked SerializeField, which this stub leaves as the new
	/// instance's constructor set them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type _Type;

		public RequireComponent(Type pRequiredComponent)
		{
			_Type = pRequiredComponent;
		}
	}

	public sealed class NotConvertedAttribute : Attribute
	{
	}

	public sealed class NotRenamedAttribute : Attribute
	{
	}

	public class Object
	{
		internal string _Name = "";
		internal bool _Destroyed;

		public string name
		{
			get { Component c = this as Component; return (object)c != null ? c._GameObject._Name : _Name; }
			set { Component c = this as Component; if ((object)c != null) c._GameObject._Name = value; else _Name = value; }
		}

		public static bool operator ==(Object pA, Object pB)
		{
			if ((object)pA == null)
				return (object)pB == null || pB._Destroyed;
			if ((object)pB == null)
				return pA._Destroyed;
			return ReferenceEquals(pA, pB);
		}

		public static bool operator !=(Object pA, Object pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pOther)
		{
			return (pOther == null || pOther is Object) && this == (Object)pOther;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object pObject)
		{
			if ((object)pObject != null)
				Engine.ms_Doomed.Add(pObject);
		}

		public static void DestroyObject(Object pObject)
		{
			Destroy(pObject);
		}

		public static Object Instantiate(Object pOriginal)
		{
			Component component = pOriginal as Component;
			GameObject original = (object)component != null ? component._GameObject : pOriginal as GameObject;
			if ((object)original == null)
			{
				Material material = pOriginal as Material;
				Object copy = material != null ? material.Copy() : (Object)pOriginal.MemberwiseClone();
				copy._Name = pOriginal._Name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> components = new List<Component>();
			GameObject root = CopyTree(original, map, components);
			root._Name = original._Name + "(Clone)";
			root._Transform.localPosition = original._Transform.position;
			root._Transform.localRotation = original._Transform.rotation;
			foreach (Component c in components)
			{
				Component to = (Component)map[c];
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((t.Assembly == typeof(Object).Assembly || f.IsPublic && Serialized(f.FieldType)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
							f.SetValue(to, Remap(f.GetValue(c), map));
					}
				}
			}
			return (object)component != null ? map[component] : root;
		}

		static GameObject CopyTree(GameObject pOriginal, Dictionary<Object, Object> pMap, List<Component> pComponents)
		{
			GameObject copy = new GameObject(pOriginal._Name);
			copy.layer = pOriginal.layer;
			copy._Active = pOriginal._Active;
			Transform from = pOriginal._Transform;
			Transform to = copy._Transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			pMap[pOriginal] = copy;
			pMap[from] = to;
			foreach (Component c in pOriginal._Components)
			{
				if (c is Transform)
					continue;
				Component added = (Component)Activator.CreateInstance(c.GetType(), true);
				added._GameObject = copy;
				copy._Components.Add(added);
				pMap[c] = added;
				pComponents.Add(c);
			}
			foreach (Transform child in from._Children)
			{
				Transform childCopy = CopyTree(child._GameObject, pMap, pComponents)._Transform;
				childCopy._Parent = to;
				to._Children.Add(childCopy);
			}
			return copy;
		}

		static bool Serialized(Type pType)
		{
			return pType.IsValueType || pType == typeof(string) || pType.IsArray || typeof(Object).IsAssignableFrom(pType)
				|| pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)
				|| pType.IsDefined(typeof(SerializableAttribute), false) && pType.Assembly != typeof(object).Assembly;
		}

		static object Remap(object pValue, Dictionary<Object, Object> pMap)
		{
			Object o = pValue as Object;
			Object mapped;
			if (o != null && pMap.TryGetValue(o, out mapped))
				return mapped;
			Array array = pValue as Array;
			if (array != null)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; ++i)
					array.SetValue(Remap(array.GetValue(i), pMap), i);
				return array;
			}
			if (pValue is IList && pValue.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(pValue.GetType());
				foreach (object item in (IList)pValue)
					list.Add(Remap(item, pMap));
				return list;
			}
			return pValue;
		}

		public static Object FindObjectOfType(Type pType)
		{
			foreach (GameObject go in Engine.ms_Objects)
			{
				if (go._Destroyed || !go._InHierarchy)
					continue;
				foreach (Component c in go._Components)
				{
					if (pType.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.ms_Objects)
			{
				if (go._Destroyed || !go._InHierarchy)
					continue;
				foreach (Component c in go._Components)
				{
					if (c is T)
						list.Add((T)(Object)c);
				}
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _GameObject;

		public Transform transform { get { return _GameObject._Transform; } }
		public GameObject gameObject { get { return _GameObject; } }
		public Renderer renderer { get { return _GameObject.renderer; } }
		public Collider collider { get { return _GameObject.collider; } }
		public Camera camera { get { return _GameObject.camera; } }

		public T GetComponent<T>() where T : Component
		{
			return _GameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return _GameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool _Enabled = true;

		public bool enabled { get { return _Enabled; } set { _Enabled = value; } }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _Components = new List<Component>();
		internal Transform _Transform;
		internal bool _Active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string pName)
		{
			_Name = pName;
			_Transform = new Transform();
			_Transform._GameObject = this;
			_Components.Add(_Transform);
			Engine.ms_Objects.Add(this);
		}

		public Transform transform { get { return _Transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public int layer { get; set; }
		public bool activeSelf { get { return _Active; } }

		internal bool _InHierarchy
		{
			get { return _Active && (_Transform._Parent == null || _Transform._Parent._GameObject._InHierarchy); }
		}

		public void SetActive(bool pValue)
		{
			_Active = pValue;
			if (!pValue)
				Engine.StopInactiveCoroutines();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string pClassName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(pClassName) ?? assembly.GetType("UnityEngine." + pClassName);
				if (type != null && typeof(Component).IsAssignableFrom(type))
					return AddComponent(type);
			}
			Debug.LogError("AddComponent: no type " + pClassName);
			return null;
		}

		internal Component AddComponent(Type pType)
		{
			foreach (RequireComponent required in pType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponents(required._Type).Length == 0)
					AddComponent(required._Type == typeof(Collider) ? typeof(BoxCollider) : required._Type == typeof(Renderer) ? typeof(MeshRenderer) : required._Type);
			}
			Component component = (Component)Activator.CreateInstance(pType, true);
			component._GameObject = this;
			_Components.Add(component);
			Engine.FillFields(component, null);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in _Components)
			{
				if (c is T)
					return (T)c;
			}
			return null;
		}

		public Component[] GetComponents(Type pType)
		{
			return _Components.FindAll(c => pType.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> pList) where T : Component
		{
			foreach (Component c in _Components)
			{
				if (c is T)
					pList.Add((T)c);
			}
			foreach (Transform child in _Transform._Children)
			{
				if (child._GameObject._Active)
					child._GameObject.CollectInChildren(pList);
			}
		}
	}

	public sealed class Transform : Component
	{
		internal Transform _Parent;
		internal List<Transform> _Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return _Parent == null ? localPosition : _Parent.TransformPoint(localPosition); }
			set { localPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _Parent == null ? localRotation : _Parent.rotation * localRotation; }
			set { localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value; }
		}

		internal Vector3 _LossyScale
		{
			get { return _Parent == null ? localScale : Vector3.Scale(_Parent._LossyScale, localScale); }
		}

		public Transform parent
		{
			get { return _Parent; }
			set
			{
				Vector3 position = this.position;
				Quaternion rotation = this.rotation;
				Vector3 scale = _LossyScale;
				if (_Parent != null)
					_Parent._Children.Remove(this);
				_Parent = value;
				if (value != null)
					value._Children.Add(this);
				this.position = position;
				this.rotation = rotation;
				localScale = value == null ? scale : Divide(scale, value._LossyScale);
			}
		}

		public void Rotate(Vector3 pAxis, float pAngle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(pAngle, pAxis);
		}

		public void RotateAround(Vector3 pAxis, float pAngle)
		{
			rotation = Quaternion.AngleAxis(pAngle, pAxis) * rotation;
		}

		public void LookAt(Transform pTarget)
		{
			Vector3 forward = pTarget.position - position;
			if (forward.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(forward);
		}

		internal Vector3 TransformPoint(Vector3 pPosition)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, pPosition);
			return _Parent == null ? v : _Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 pPosition)
		{
			Vector3 v = _Parent == null ? pPosition : _Parent.InverseTransformPoint(pPosition);
			return Divide(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}

		static Vector3 Divide(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pB.x == 0f ? 0f : pA.x / pB.x, pB.y == 0f ? 0f : pA.y / pB.y, pB.z == 0f ? 0f : pA.z / pB.z);
		}
	}
}
