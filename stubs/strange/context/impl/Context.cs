// Stands in for StrangeIoC's contexts (strange.extensions.context.impl): Context, CrossContext (shared cross-context bindings) and MVCSContext (injection + signal command binder).
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
	public class Context : IContext
	{
		/// <summary>The first context made (the app's root); later contexts are added to it as children.</summary>
		public static IContext firstContext;

		readonly List<IContext> children = new List<IContext>();
		bool started;

		public Context() : this(null, true) { }
		public Context(object view) : this(view, true) { }

		/// <summary>Calls addCoreComponents, then (autoStartup) Start().</summary>
		public Context(object view, bool autoStartup)
		{
			if (firstContext == null || firstContext.GetContextView() == null) firstContext = this;
			else firstContext.AddContext(this);
			contextView = view;
			this.autoStartup = autoStartup;
			addCoreComponents();
			if (autoStartup) Start();
		}

		/// <summary>The root object this context belongs to.</summary>
		public object contextView { get; set; }
		public bool autoStartup { get; }
		public IList<IContext> childContexts => children;

		public virtual IContext Start()
		{
			if (started) return this;
			started = true;
			instantiateCoreComponents();
			mapBindings();
			postBindings();
			Launch();
			return this;
		}

		/// <summary>Last step of Start(): override to kick the app off (e.g. dispatch a start signal).</summary>
		public virtual void Launch() { }

		/// <summary>Bind the context's own machinery (called from the constructor).</summary>
		protected virtual void addCoreComponents() { }
		/// <summary>Fetch the machinery bound in addCoreComponents.</summary>
		protected virtual void instantiateCoreComponents() { }
		/// <summary>The app's bindings.</summary>
		protected virtual void mapBindings() { }
		protected virtual void postBindings() { }

		public virtual IContext AddContext(IContext context)
		{
			if (context != this && !children.Contains(context)) children.Add(context);
			return this;
		}

		public virtual IContext RemoveContext(IContext context)
		{
			children.Remove(context);
			return this;
		}

		public object GetContextView() => contextView;

		public virtual void OnRemove()
		{
			if (firstContext == this) firstContext = null;
			else firstContext?.RemoveContext(this);
		}

		/// <summary>For tests: forgets every context and every cross-context binding, as at process start.</summary>
		public static void ResetAll()
		{
			firstContext = null;
			CrossContext.crossContextInjectionBinder.UnbindAll();
		}
	}

	public class CrossContext : Context
	{
		/// <summary>The binder shared by all contexts: bindings marked CrossContext() live here, and each
		/// context's binder falls back to it.</summary>
		public static readonly IInjectionBinder crossContextInjectionBinder = new InjectionBinder();

		IInjectionBinder _injectionBinder;

		public CrossContext() : base() { }
		public CrossContext(object view) : base(view) { }
		public CrossContext(object view, bool autoStartup) : base(view, autoStartup) { }

		public IInjectionBinder injectionBinder
		{
			get {
				if (_injectionBinder == null) injectionBinder = new InjectionBinder();
				return _injectionBinder;
			}
			set {
				_injectionBinder = value;
				if (value != null && value != crossContextInjectionBinder) value.crossContextBinder = crossContextInjectionBinder;
			}
		}
	}

	public class MVCSContext : CrossContext
	{
		ICommandBinder _commandBinder;

		public MVCSContext() : base() { }
		public MVCSContext(object view) : base(view) { }
		public MVCSContext(object view, bool autoStartup) : base(view, autoStartup) { }

		/// <summary>Signal-based: commandBinder.Bind&lt;TSignal&gt;().To&lt;TCommand&gt;(); dispatching the signal runs the commands.</summary>
		public ICommandBinder commandBinder
		{
			get => _commandBinder ?? (_commandBinder = injectionBinder.GetInstance<ICommandBinder>());
			set => _commandBinder = value;
		}

		/// <summary>Binds IInjectionBinder, ICommandBinder (SignalCommandBinder, singleton) and IContext in this context.</summary>
		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
			injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
			injectionBinder.Bind<IContext>().ToValue(this);
		}

		protected override void instantiateCoreComponents()
		{
			base.instantiateCoreComponents();
			_commandBinder = injectionBinder.GetInstance<ICommandBinder>();
		}

		/// <summary>Unbinds every command binding of this context, so its commands no longer run on (shared) signals.</summary>
		public override void OnRemove()
		{
			_commandBinder?.UnbindAll();
			base.OnRemove();
		}
	}
}
