// Stands in for StrangeIoC's Command (strange.extensions.command.impl): the base of every command a signal runs.
using System;
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
	public class Command
	{
		internal CommandRun commandRun;
		internal bool isExecuting;
		internal bool isInPool;

		public Command() { }

		/// <summary>The binder of the context whose command binder runs this command.</summary>
		public IInjectionBinder injectionBinder { get; set; }
		public ICommandBinder commandBinder { get; set; }
		/// <summary>Set by Retain(): the command stays alive after Execute until Release() or Fail().</summary>
		public bool retain { get; private set; }
		/// <summary>Set by Fail(): the rest of the sequence does not run.</summary>
		public bool cancelled { get; private set; }

		public virtual void Execute()
		{
			throw new InvalidOperationException(GetType().FullName + " must override Execute()");
		}

		public void Retain() { retain = true; }

		/// <summary>Ends a retained command; in a sequence the next command starts now.</summary>
		public void Release()
		{
			retain = false;
			if (!isExecuting) commandRun?.Finished(this);
		}

		/// <summary>Ends the command and stops its sequence.</summary>
		public void Fail()
		{
			cancelled = true;
			if (!isExecuting) commandRun?.Finished(this);
		}

		internal void ResetState()
		{
			retain = false;
			cancelled = false;
		}
	}
}
