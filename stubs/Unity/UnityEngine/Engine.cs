// Stand-in for the engine's player loop (UnityEngine): a clock that moves one frame at the scripts'
// frame rate, Start once before the first Update of every active script, coroutines, Invoke by
// method name, the networking kit's tick and destruction at the end of the frame. The example and
// the tests drive it with Run, and Reset clears every stand-in between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int startFrame;
	}

	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public float due;
			public float rate;
		}

		internal static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _toDestroy = new List<Object>();
		private static int _frame;

		/// <summary>The loop's clock, in seconds.</summary>
		public static float time;

		private static float DeltaTime
		{
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
		}

		/// <summary>
		/// Runs frames for the given seconds of the loop's clock, then on while work is pending (new
		/// scripts, coroutines, one-off invokes, network callbacks, destruction), 30 seconds at most,
		/// or until Application.Quit.
		/// </summary>
		public static void Run(float seconds)
		{
			float end = time + seconds;
			while (!Application.quit && (time < end || (Busy && time < end + 30)))
			{
				WaitForRequests();
				Step();
			}
		}

		public static void Step()
		{
			_frame++;
			foreach (MonoBehaviour script in Scripts().Where(s => !s._started))
			{
				script._started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in Scripts())
				Call(script, "Update");
			foreach (Invocation invocation in invokes.Where(i => i.due <= time).ToList())
			{
				if (!invokes.Contains(invocation))
					continue;
				if (invocation.rate < 0)
					invokes.Remove(invocation);
				else
					invocation.due += invocation.rate;
				Call(invocation.target, invocation.methodName);
			}
			foreach (Coroutine coroutine in _coroutines.ToList())
			{
				if (coroutine.owner._destroyed || (coroutine.startFrame != _frame && !Waiting(coroutine) && !MoveNext(coroutine)))
					_coroutines.Remove(coroutine);
			}
			PhotonNetwork.Tick();
			foreach (Object obj in _toDestroy.ToList())
				DestroyNow(obj);
			_toDestroy.Clear();
			Input.keysDown.Clear();
			time += DeltaTime;
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToList())
				DestroyNow(go);
			invokes.Clear();
			_coroutines.Clear();
			_toDestroy.Clear();
			time = 0;
			Application.quit = false;
			Application.targetFrameRate = -1;
			Input.keysDown.Clear();
			Input.acceleration = Vector3.zero;
			PhotonNetwork.Reset();
			FacebookAndroid.Reset();
		}

		private static bool Busy
		{
			get
			{
				return _toDestroy.Count > 0 || _coroutines.Count > 0 || invokes.Any(i => i.rate < 0)
					|| PhotonNetwork.busy || Scripts().Any(s => !s._started);
			}
		}

		private static List<MonoBehaviour> Scripts()
		{
			return GameObject.all.Where(go => go.active).SelectMany(go => go.components).OfType<MonoBehaviour>()
				.Where(s => s.enabled && !s._destroyed).ToList();
		}

		/// <summary>
		/// Calls a method by name, private ones included, with the arguments when it takes any. An
		/// exception is written to the console and the loop goes on, as in the engine.
		/// </summary>
		internal static void Call(Component target, string methodName, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, startFrame = _frame };
			if (MoveNext(coroutine))
				_coroutines.Add(coroutine);
			return coroutine;
		}

		internal static void AddInvoke(MonoBehaviour target, string methodName, float delay, float rate)
		{
			invokes.Add(new Invocation { target = target, methodName = methodName, due = time + delay, rate = rate });
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				_toDestroy.Add(obj);
		}

		private static bool MoveNext(Coroutine coroutine)
		{
			try
			{
				return coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
		}

		private static bool Waiting(Coroutine coroutine)
		{
			return coroutine.routine.Current is WWW www && !www.isDone;
		}

		/// <summary>
		/// While every coroutine waits on a request, waits for one to end instead of running empty
		/// frames.
		/// </summary>
		private static void WaitForRequests()
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(10);
			while (_coroutines.Count > 0 && _coroutines.All(Waiting) && DateTime.UtcNow < deadline)
				Thread.Sleep(1);
		}

		private static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			GameObject go = obj as GameObject;
			foreach (Component component in go != null ? go.components.ToList() : new List<Component> { (Component)obj })
			{
				component._destroyed = true;
				component.gameObject.components.Remove(component);
				invokes.RemoveAll(i => ReferenceEquals(i.target, component));
				Call(component, "OnDestroy");
			}
			if (go != null)
			{
				go._destroyed = true;
				GameObject.all.Remove(go);
			}
		}
	}
}
