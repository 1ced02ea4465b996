// Plain stand-in of the Unity engine: the host side (scene loading and filling, the frame loop, simulated input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> Print = Console.WriteLine;
		public static Action<int> SceneTable;
		public static Camera MainCamera;

		internal static List<GameObject> ms_Objects = new List<GameObject>();
		internal static List<Object> ms_Doomed = new List<Object>();
		internal static List<Coroutine> ms_Coroutines = new List<Coroutine>();
		internal static List<Coroutine> ms_Invokes = new List<Coroutine>();
		internal static List<KeyValuePair<Rect, string>> ms_Gui = new List<KeyValuePair<Rect, string>>();
		internal static Vector2? ms_GuiPress;
		internal static bool ms_Building;
		static List<KeyValuePair<Rect, string>> ms_LastGui = new List<KeyValuePair<Rect, string>>();
		static Dictionary<Type, MethodInfo[]> ms_Messages = new Dictionary<Type, MethodInfo[]>();
		static List<GameObject> ms_Made = new List<GameObject>();
		static int ms_Frame;
		static int ms_Spot;

		#region Host
		public static List<GameObject> AllObjects
		{
			get { return ms_Objects.FindAll(o => !o._Destroyed); }
		}

		public static GameObject Find(string pName)
		{
			return ms_Objects.Find(o => !o._Destroyed && o._Name == pName && o._InHierarchy);
		}

		public static void Reset()
		{
			DestroyAll();
			Time.ms_Time = 0;
			Time.ms_LevelTime = 0;
			Time.timeScale = 1f;
			Application.loadedLevel = 0;
			Application.ms_PendingLevel = -1;
			Input.ms_Pointing = Input.ms_Down = Input.ms_Held = false;
			Input.ms_Keys.Clear();
			ms_Gui.Clear();
			ms_LastGui.Clear();
			ms_GuiPress = null;
			MainCamera = null;
		}

		public static void LoadScene(int pIndex)
		{
			DestroyAll();
			Application.loadedLevel = pIndex;
			Time.ms_LevelTime = 0;
			MainCamera = null;
			ms_LastGui.Clear();
			Print("Scene: " + pIndex);
			ms_Building = true;
			if (SceneTable != null)
				SceneTable(pIndex);
			FillScene();
			ms_Building = false;
		}

		public static void Wait(float pSeconds)
		{
			for (int frames = (int)Math.Ceiling(pSeconds * 30f - 0.001f); frames > 0; --frames)
				Frame();
		}

		public static void Touch(GameObject pObject)
		{
			Input.ms_Pointing = true;
			Input.ms_Pointer = pObject.transform.position;
			Input.ms_Down = Input.ms_Held = true;
			Frame();
			Input.ms_Held = false;
			Frame();
		}

		public static void Drag(GameObject pFrom, GameObject pTo)
		{
			Vector3 from = pFrom.transform.position;
			Vector3 to = pTo.transform.position;
			Input.ms_Pointing = true;
			Input.ms_Pointer = from;
			Input.ms_Down = Input.ms_Held = true;
			Frame();
			for (int i = 1; i <= 6; ++i)
			{
				Input.ms_Pointer = Vector3.Lerp(from, to, i / 6f);
				Frame();
			}
			Input.ms_Held = false;
			Frame();
		}

		public static bool PressGui(string pLabel)
		{
			foreach (KeyValuePair<Rect, string> button in ms_LastGui)
			{
				if (button.Value == pLabel)
				{
					ms_GuiPress = button.Key.center;
					Frame();
					return true;
				}
			}
			return false;
		}

		public static void PressKey(KeyCode pKey)
		{
			Input.ms_Keys.Add(pKey);
			Frame();
		}
		#endregion

		#region Frame
		public static void Frame()
		{
			bool starting = true;
			while (starting)
			{
				starting = false;
				foreach (MonoBehaviour behaviour in Behaviours())
				{
					if (behaviour._Started || !Alive(behaviour))
						continue;
					behaviour._Started = starting = true;
					IEnumerator routine = Call(behaviour, Message(behaviour, 0)) as IEnumerator;
					if (routine != null)
						StartCoroutine(behaviour, routine, null);
				}
			}
			Send(1);
			foreach (Coroutine coroutine in ms_Coroutines.ToArray())
			{
				if (!coroutine._Done && (coroutine._Owner._Destroyed || !coroutine._Owner._GameObject._InHierarchy))
					coroutine._Done = true;
				if (!coroutine._Done && Ready(coroutine))
					Step(coroutine);
			}
			ms_Coroutines.RemoveAll(c => c._Done);
			foreach (Coroutine invocation in ms_Invokes.ToArray())
			{
				if (invocation._Owner._Destroyed)
					invocation._Done = true;
				else if (Time.time >= invocation._Until - 0.0001f)
				{
					invocation._Done = true;
					Call(invocation._Owner, FindMethod(invocation._Owner.GetType(), invocation._Name));
				}
			}
			ms_Invokes.RemoveAll(c => c._Done);
			ms_Gui.Clear();
			Send(2);
			ms_LastGui = new List<KeyValuePair<Rect, string>>(ms_Gui);
			ms_GuiPress = null;
			Input.ms_Down = false;
			Input.ms_Keys.Clear();
			while (ms_Doomed.Count > 0)
			{
				Object[] doomed = ms_Doomed.ToArray();
				ms_Doomed.Clear();
				foreach (Object o in doomed)
					DestroyNow(o);
			}
			ms_Objects.RemoveAll(o => o._Destroyed);
			Time.ms_Time += Time.deltaTime;
			Time.ms_LevelTime += Time.deltaTime;
			++ms_Frame;
			if (Application.ms_PendingLevel >= 0)
			{
				int level = Application.ms_PendingLevel;
				Application.ms_PendingLevel = -1;
				LoadScene(level);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in ms_Objects)
			{
				if (go._Destroyed || !go._InHierarchy)
					continue;
				foreach (Component c in go._Components)
				{
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static void Send(int pMessage)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour._Started && Alive(behaviour))
					Call(behaviour, Message(behaviour, pMessage));
			}
		}

		static bool Alive(MonoBehaviour pBehaviour)
		{
			return !pBehaviour._Destroyed && pBehaviour._Enabled && pBehaviour._GameObject._InHierarchy;
		}

		static MethodInfo Message(MonoBehaviour pBehaviour, int pIndex)
		{
			MethodInfo[] methods;
			Type type = pBehaviour.GetType();
			if (!ms_Messages.TryGetValue(type, out methods))
			{
				// Only Start, Update and OnGUI are looked up, so no Awake, OnEnable, LateUpdate or
				// other message is ever sent, and Frame calls OnGUI once a frame; Unity sends
				// those messages and calls OnGUI for each GUI event.
				methods = new MethodInfo[] { FindMethod(type, "Start"), FindMethod(type, "Update"), FindMethod(type, "OnGUI") };
				ms_Messages[type] = methods;
			}
			return methods[pIndex];
		}

		internal static MethodInfo FindMethod(Type pType, string pName)
		{
			for (Type t = pType; t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == pName)
						return method;
				}
			}
			return null;
		}

		static object Call(MonoBehaviour pTarget, MethodInfo pMethod)
		{
			if (pMethod == null)
				return null;
			try
			{
				return pMethod.Invoke(pTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (Exception e)
			{
				Print("Error: " + e);
				return null;
			}
		}
		#endregion

		#region Coroutines and destruction
		internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pName)
		{
			if (!pOwner._GameObject._InHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine._Owner = pOwner;
			coroutine._Routine = pRoutine;
			coroutine._Name = pName;
			ms_Coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static bool Ready(Coroutine pCoroutine)
		{
			if (pCoroutine._Frame == ms_Frame)
				return false;
			if (pCoroutine._Wait is WaitForSeconds)
				return Time.time >= pCoroutine._Until - 0.0001f;
			Coroutine nested = pCoroutine._Wait as Coroutine;
			return nested == null || nested._Done;
		}

		static void Step(Coroutine pCoroutine)
		{
			pCoroutine._Frame = ms_Frame;
			try
			{
				if (!pCoroutine._Routine.MoveNext())
				{
					pCoroutine._Done = true;
					foreach (Coroutine waiting in ms_Coroutines.ToArray())
					{
						if (waiting._Wait == pCoroutine && !waiting._Done && waiting._Frame != ms_Frame)
							Step(waiting);
					}
					return;
				}
			}
			catch (Exception e)
			{
				pCoroutine._Done = true;
				Print("Error: " + e);
				return;
			}
			pCoroutine._Wait = pCoroutine._Routine.Current;
			WaitForSeconds seconds = pCoroutine._Wait as WaitForSeconds;
			if (seconds != null)
				pCoroutine._Until = Time.time + seconds._Seconds;
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine coroutine in ms_Coroutines)
			{
				if (!coroutine._Owner._GameObject._InHierarchy)
					coroutine._Done = true;
			}
		}

		static void DestroyNow(Object pObject)
		{
			if (pObject._Destroyed || pObject is Transform)
				return;
			pObject._Destroyed = true;
			Component component = pObject as Component;
			if ((object)component != null)
				component._GameObject._Components.Remove(component);
			GameObject go = pObject as GameObject;
			if ((object)go == null)
				return;
			Transform transform = go._Transform;
			if ((object)transform._Parent != null)
				transform._Parent._Children.Remove(transform);
			foreach (Transform child in transform._Children.ToArray())
				DestroyNow(child._GameObject);
			foreach (Component c in go._Components)
				c._Destroyed = true;
		}

		static void DestroyAll()
		{
			foreach (GameObject go in ms_Objects)
			{
				go._Destroyed = true;
				foreach (Component c in go._Components)
					c._Destroyed = true;
			}
			ms_Objects.Clear();
			ms_Doomed.Clear();
			ms_Coroutines.Clear();
			ms_Invokes.Clear();
		}
		#endregion

		#region Scene filling
		internal static GameObject Blank(string pName)
		{
			GameObject blank = new GameObject(pName);
			blank.AddComponent<MeshFilter>().mesh = Mesh.Cube();
			Material material = new Material();
			material._Name = "Default-Material";
			blank.AddComponent<MeshRenderer>().sharedMaterial = material;
			return blank;
		}

		static void FillScene()
		{
			ms_Made = new List<GameObject>(ms_Objects);
			ms_Spot = 0;
			if (MainCamera == null)
				MainCamera = Object.FindObjectOfType(typeof(Camera)) as Camera;
			if (MainCamera == null)
				MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
			List<Component> pending = new List<Component>();
			foreach (GameObject go in ms_Made)
				pending.AddRange(go._Components);
			for (int i = 0; i < pending.Count; ++i)
				FillFields(pending[i], pending);
		}

		internal static void FillFields(Component pComponent, List<Component> pPending)
		{
			if (ms_Building && pPending == null)
				return;
			// Unity takes field values from the saved scene; here each public field that is not
			// readonly or NonSerialized and is still null gets a value made by MakeValue, and
			// while a scene is being built only when a pending list is passed.
			foreach (FieldInfo field in pComponent.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || field.GetValue(pComponent) != null)
					continue;
				object value = MakeValue(field.FieldType, field.Name, pPending);
				if (value != null)
					field.SetValue(pComponent, value);
			}
		}

		static object MakeValue(Type pType, string pName, List<Component> pPending)
		{
			if (pType == typeof(string))
				return "";
			if (pType.IsArray)
			{
				Array array = Array.CreateInstance(pType.GetElementType(), pPending == null ? 0 : 3);
				for (int i = 0; i < array.Length; ++i)
				{
					object element = MakeValue(pType.GetElementType(), pName + "[" + i + "]", pPending);
					if (element != null)
						array.SetValue(element, i);
				}
				return array;
			}
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(pType);
			if (pPending == null || !typeof(Object).IsAssignableFrom(pType))
				return null;
			if (pType == typeof(Camera))
				return MainCamera;
			if (!typeof(Component).IsAssignableFrom(pType) && pType != typeof(GameObject))
			{
				if (pType.IsAbstract || pType == typeof(Object))
					return null;
				Object asset = pType == typeof(Mesh) ? Mesh.Cube() : (Object)Activator.CreateInstance(pType, true);
				asset._Name = pName;
				return asset;
			}
			// A reference the scene would hold is matched by name instead: an object named as the
			// field, or as the field without its leading underscore, or, for types outside this
			// assembly, as the type; failing that a new object is made and placed on a 20-column
			// grid.
			foreach (GameObject go in ms_Made)
			{
				if (go._Name == pName || "_" + go._Name == pName || go._Name == pType.Name && pType.Assembly != typeof(Object).Assembly)
				{
					Component[] found = go.GetComponents(pType == typeof(GameObject) ? typeof(Transform) : pType);
					if (found.Length > 0)
						return pType == typeof(GameObject) ? go : (object)found[0];
				}
			}
			Type added = pType == typeof(Collider) ? typeof(BoxCollider) : pType;
			if (added.IsAbstract)
				return null;
			GameObject blank = Blank(pName);
			blank.transform.localPosition = new Vector3((ms_Spot % 20) * 3f - 28.5f, 28.5f - (ms_Spot / 20) * 3f, 10f);
			++ms_Spot;
			if (pType == typeof(GameObject))
				return blank;
			Component[] have = blank.GetComponents(pType);
			Component component = have.Length > 0 ? have[0] : blank.AddComponent(added);
			if (blank.camera != null)
				blank.transform.localPosition = Vector3.zero;
			pPending.AddRange(blank._Components);
			return component;
		}
		#endregion
	}
}
