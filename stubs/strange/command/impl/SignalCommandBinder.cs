// Stands in for StrangeIoC's SignalCommandBinder (strange.extensions.command.impl): dispatching a bound signal runs its commands.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
	public class CommandBinding : ICommandBinding
	{
		internal BaseSignal signal;
		internal Action<BaseSignal, object[]> listener;
		readonly List<Type> commandList = new List<Type>();

		public CommandBinding(object key) { this.key = key; }

		public object key { get; }
		public IList<Type> commands => commandList;
		public bool isPooled { get; private set; }
		public bool isOneOff { get; private set; }
		public bool isSequence { get; private set; }
		public bool isWeak { get; private set; }

		public ICommandBinding To<T>() => To(typeof(T));
		public ICommandBinding To(Type commandType)
		{
			if (!typeof(Command).IsAssignableFrom(commandType) || commandType.IsAbstract)
				throw new ArgumentException(commandType.FullName + " is not a concrete Command");
			commandList.Add(commandType);
			return this;
		}
		public ICommandBinding Pooled() { isPooled = true; return this; }
		public ICommandBinding Weak() { isWeak = true; return this; }
		public ICommandBinding Once() { isOneOff = true; return this; }
		public ICommandBinding InSequence() { isSequence = true; return this; }
	}

	public class SignalCommandBinder : ICommandBinder
	{
		readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
		readonly Dictionary<Type, Stack<Command>> pools = new Dictionary<Type, Stack<Command>>();

		public SignalCommandBinder() { }
		public SignalCommandBinder(IInjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

		/// <summary>Where signals are found (and bound as singletons if absent) and commands are injected.</summary>
		[Inject] public IInjectionBinder injectionBinder { get; set; }

		public ICommandBinding Bind<T>() => Bind((object)typeof(T));

		/// <summary>Binds a signal. The signal instance is the one the injection binder gives for its type; a
		/// signal type with no injection binding is bound there as a singleton first (so [Inject] of it gets the
		/// same instance). Binding a signal already bound here returns that binding, unless it was Weak.</summary>
		public ICommandBinding Bind(object key)
		{
			if (key == null) throw new ArgumentNullException(nameof(key));
			if (bindings.TryGetValue(key, out var existing)) {
				if (!existing.isWeak) return existing;
				Unbind(key);
			}
			BaseSignal signal = key as BaseSignal;
			if (signal == null) {
				var type = key as Type ?? throw new ArgumentException("Bind a signal type or a signal instance, not " + key);
				if (!typeof(BaseSignal).IsAssignableFrom(type)) throw new ArgumentException(type.FullName + " is not a signal");
				if (injectionBinder == null) throw new InvalidOperationException("SignalCommandBinder has no injectionBinder");
				if (injectionBinder.GetBinding(type) == null) injectionBinder.Bind(type).ToSingleton();
				signal = (BaseSignal)injectionBinder.GetInstance(type);
			}
			var binding = new CommandBinding(key) { signal = signal };
			binding.listener = (s, args) => ReactTo(binding, args);
			signal.AddBaseListener(binding.listener);
			bindings[key] = binding;
			return binding;
		}

		public ICommandBinding GetBinding<T>() => GetBinding(typeof(T));
		public ICommandBinding GetBinding(object key) => key != null && bindings.TryGetValue(key, out var b) ? b : null;

		public void Unbind<T>() => Unbind(typeof(T));
		public void Unbind(object key)
		{
			if (key == null || !bindings.TryGetValue(key, out var b)) return;
			b.signal.RemoveBaseListener(b.listener);
			bindings.Remove(key);
		}

		public void UnbindAll()
		{
			foreach (var key in new List<object>(bindings.Keys)) Unbind(key);
			pools.Clear();
		}

		void ReactTo(CommandBinding binding, object[] args)
		{
			if (binding.isOneOff) Unbind(binding.key);
			if (binding.commands.Count == 0) return;
			var sequential = binding.isSequence;
			new CommandRun(this, binding, args, sequential).Continue();
		}

		internal Command Take(CommandBinding binding, Type type)
		{
			if (binding.isPooled && pools.TryGetValue(type, out var pool) && pool.Count > 0) {
				var pooled = pool.Pop();
				pooled.isInPool = false;
				return pooled;
			}
			return (Command)Activator.CreateInstance(type, true); // injected per run, with the signal's values
		}

		internal void Done(CommandBinding binding, Command cmd)
		{
			cmd.commandRun = null;
			if (!binding.isPooled || cmd.isInPool) return;
			if (!pools.TryGetValue(cmd.GetType(), out var pool)) pools[cmd.GetType()] = pool = new Stack<Command>();
			cmd.isInPool = true;
			pool.Push(cmd);
		}
	}

	/// <summary>One dispatch of a binding: its commands, run in order.</summary>
	sealed class CommandRun
	{
		readonly SignalCommandBinder binder;
		readonly CommandBinding binding;
		readonly Type[] commands;
		readonly object[] values;
		readonly List<Type> valueTypes;
		readonly bool sequential;
		int next;
		Command waitingOn;
		bool stopped;

		public CommandRun(SignalCommandBinder binder, CommandBinding binding, object[] values, bool sequential)
		{
			this.binder = binder;
			this.binding = binding;
			commands = new List<Type>(binding.commands).ToArray();
			this.values = values;
			valueTypes = binding.signal.GetTypes();
			this.sequential = sequential;
		}

		public void Continue()
		{
			while (!stopped && next < commands.Length) {
				var cmd = binder.Take(binding, commands[next++]);
				cmd.ResetState();
				cmd.commandRun = this;
				cmd.injectionBinder = binder.injectionBinder;
				cmd.commandBinder = binder;
				binder.injectionBinder.injector.Inject(cmd, valueTypes, values);
				cmd.isExecuting = true;
				try {
					cmd.Execute();
				} finally {
					cmd.isExecuting = false;
				}
				// Unlike StrangeIoC, a failed command here stops the rest of the run whether or
				// not the binding is a sequence. In StrangeIoC, Fail() stops only a sequence, and
				// the other commands of a non-sequence binding still run.
				if (cmd.cancelled) {
					stopped = true;
					binder.Done(binding, cmd);
				} else if (cmd.retain) {
					if (sequential) {
						waitingOn = cmd;
						return; // Finished() goes on
					}
				} else {
					binder.Done(binding, cmd);
				}
			}
		}

		/// <summary>A retained command has been Released or has Failed.</summary>
		internal void Finished(Command cmd)
		{
			binder.Done(binding, cmd);
			if (cmd.cancelled) stopped = true;
			if (waitingOn != cmd) return;
			waitingOn = null;
			Continue();
		}
	}
}
