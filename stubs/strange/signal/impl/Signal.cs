// Stands in for StrangeIoC's signals (strange.extensions.signal.impl): BaseSignal and Signal with 0-4 typed values.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	/// <summary>Untyped side of every signal: the listeners that get the values as object[] (the command binder uses this).</summary>
	public class BaseSignal
	{
		readonly List<Action<BaseSignal, object[]>> baseListeners = new List<Action<BaseSignal, object[]>>();

		/// <summary>The declared value types (the signal's type arguments), in order.</summary>
		public virtual List<Type> GetTypes() => new List<Type>();

		public void AddBaseListener(Action<BaseSignal, object[]> listener)
		{
			if (!baseListeners.Contains(listener)) baseListeners.Add(listener);
		}

		public void RemoveBaseListener(Action<BaseSignal, object[]> listener) => baseListeners.Remove(listener);

		protected void DispatchBase(object[] args)
		{
			foreach (var l in baseListeners.ToArray()) l(this, args);
		}
	}

	/// <summary>Typed listeners (each added once; AddOnce ones are dropped when they have run), then the base listeners.</summary>
	public abstract class TypedSignal<TAction> : BaseSignal where TAction : Delegate
	{
		readonly List<TAction> listeners = new List<TAction>();
		readonly List<TAction> onceListeners = new List<TAction>();

		public void AddListener(TAction callback)
		{
			if (!listeners.Contains(callback)) listeners.Add(callback);
		}

		public void AddOnce(TAction callback)
		{
			if (!onceListeners.Contains(callback)) onceListeners.Add(callback);
		}

		public void RemoveListener(TAction callback)
		{
			listeners.Remove(callback);
			onceListeners.Remove(callback);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
			onceListeners.Clear();
		}

		protected void Fire(Action<TAction> call, object[] args)
		{
			var now = listeners.ToArray();
			var once = onceListeners.ToArray();
			onceListeners.Clear();
			foreach (var l in now) call(l);
			foreach (var l in once) call(l);
			DispatchBase(args);
		}
	}

	public class Signal : TypedSignal<Action>
	{
		public void Dispatch() => Fire(l => l(), Array.Empty<object>());
	}

	public class Signal<T> : TypedSignal<Action<T>>
	{
		public override List<Type> GetTypes() => new List<Type> { typeof(T) };
		public void Dispatch(T a) => Fire(l => l(a), new object[] { a });
	}

	public class Signal<T, U> : TypedSignal<Action<T, U>>
	{
		public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U) };
		public void Dispatch(T a, U b) => Fire(l => l(a, b), new object[] { a, b });
	}

	public class Signal<T, U, V> : TypedSignal<Action<T, U, V>>
	{
		public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U), typeof(V) };
		public void Dispatch(T a, U b, V c) => Fire(l => l(a, b, c), new object[] { a, b, c });
	}

	public class Signal<T, U, V, W> : TypedSignal<Action<T, U, V, W>>
	{
		public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U), typeof(V), typeof(W) };
		public void Dispatch(T a, U b, V c, W d) => Fire(l => l(a, b, c, d), new object[] { a, b, c, d });
	}
}
