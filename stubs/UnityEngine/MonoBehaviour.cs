// Stand-in for the Unity 4 engine: Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledField = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool enabledSent;
		[NonSerialized] internal bool started;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
					return;
				enabledField = value;
				if (gameObject.activeInHierarchy && !gameObject.isAsset)
				{
					if (value)
						EngineHost.Wake(this);
					else
						EngineHost.SendDisable(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Only the IEnumerator overload is here; Unity also starts a coroutine from a method name
		/// given as a string.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			EngineHost.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Returned by LoadLevelAsync; done once the scene has been loaded.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool finished;
		private IEnumerator _routine;
		private object _waitingFor;
		private float _resumeTime;
		internal int steppedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			_routine = routine;
		}

		/// <summary>Whether what the coroutine yielded lets it go on in this frame.</summary>
		internal bool Ready()
		{
			if (_waitingFor is WaitForSeconds)
				return Time.time >= _resumeTime;
			if (_waitingFor is WWW)
			{
				// A request gets its answer by the frame after it was yielded.
				((WWW)_waitingFor).WaitUntilDone();
				return true;
			}
			if (_waitingFor is AsyncOperation)
				return ((AsyncOperation)_waitingFor).isDone;
			if (_waitingFor is Coroutine)
				return ((Coroutine)_waitingFor).finished;
			return true;
		}

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			try
			{
				if (!_routine.MoveNext())
				{
					finished = true;
					return;
				}
			}
			catch (Exception e)
			{
				finished = true;
				EngineHost.LogException(e);
				return;
			}
			_waitingFor = _routine.Current;
			if (_waitingFor is WaitForSeconds)
				_resumeTime = Time.time + ((WaitForSeconds)_waitingFor).seconds;
		}
	}
}
