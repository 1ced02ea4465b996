// Plain stand-in of the Unity engine: MonoBehaviour with its coroutines and Invoke, Coroutine, WaitForSeconds.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _Started;

		public Coroutine StartCoroutine(IEnumerator pRoutine)
		{
			return Engine.StartCoroutine(this, pRoutine, null);
		}

		public Coroutine StartCoroutine(string pMethodName)
		{
			return StartCoroutine(pMethodName, null);
		}

		public Coroutine StartCoroutine(string pMethodName, object pValue)
		{
			MethodInfo method = Engine.FindMethod(GetType(), pMethodName);
			IEnumerator routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, pValue == null ? null : new object[] { pValue }, null);
			return Engine.StartCoroutine(this, routine, pMethodName);
		}

		public void StopCoroutine(string pMethodName)
		{
			foreach (Coroutine coroutine in Engine.ms_Coroutines)
			{
				if (coroutine._Owner == this && coroutine._Name == pMethodName)
					coroutine._Done = true;
			}
		}

		public void Invoke(string pMethodName, float pTime)
		{
			Coroutine invocation = new Coroutine();
			invocation._Owner = this;
			invocation._Name = pMethodName;
			invocation._Until = Time.time + pTime;
			Engine.ms_Invokes.Add(invocation);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _Owner;
		internal IEnumerator _Routine;
		internal string _Name;
		internal bool _Done;
		internal int _Frame;
		internal object _Wait;
		internal float _Until;
	}

	public sealed class WaitForSeconds
	{
		internal float _Seconds;

		public WaitForSeconds(float pSeconds)
		{
			_Seconds = pSeconds;
		}
	}
}
