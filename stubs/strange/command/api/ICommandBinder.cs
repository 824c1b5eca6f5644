// Stands in for StrangeIoC's command api (strange.extensions.command.api): the signal-to-command binder and its binding.
using System;
using System.Collections.Generic;

namespace strange.extensions.command.api
{
	public interface ICommandBinding
	{
		/// <summary>The signal type (or signal instance) bound.</summary>
		object key { get; }
		IList<Type> commands { get; }
		bool isPooled { get; }
		bool isOneOff { get; }
		bool isSequence { get; }
		bool isWeak { get; }
		/// <summary>Adds a command; several To run in the order given.</summary>
		ICommandBinding To<T>();
		ICommandBinding To(Type commandType);
		/// <summary>Command instances are reused once they have finished (returned from Execute unretained, or Released).</summary>
		ICommandBinding Pooled();
		/// <summary>A later Bind of the same signal replaces this binding instead of adding to it.</summary>
		ICommandBinding Weak();
		/// <summary>The binding is removed when its signal is dispatched the first time.</summary>
		ICommandBinding Once();
		/// <summary>Each command starts only once the previous one has finished; Fail() stops the rest.</summary>
		ICommandBinding InSequence();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
		/// <summary>key: a signal type, or a signal instance.</summary>
		ICommandBinding Bind(object key);
		ICommandBinding GetBinding<T>();
		ICommandBinding GetBinding(object key);
		void Unbind<T>();
		void Unbind(object key);
		/// <summary>Removes every binding (and stops listening to their signals).</summary>
		void UnbindAll();
	}
}
