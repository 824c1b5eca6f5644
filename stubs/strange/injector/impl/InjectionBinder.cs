// Stands in for StrangeIoC's injector (strange.extensions.injector.impl): bindings, the binder with its cross-context fallback, reflection-based [Inject] property injection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	/// <summary>
	/// Keeps bindings keyed by type and name, resolves each to a bound value, a singleton made
	/// once, or a new instance, and fills [Inject] properties and fields by reflection, base class
	/// first. A lookup that misses falls back to the shared cross-context binder, and
	/// CrossContext() moves a binding into it.
	/// </summary>
	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) { }
		public InjectionException(string message, Exception inner) : base(message, inner) { }
	}

	public class InjectionBinding : IInjectionBinding
	{
		internal InjectionBinder owner;
		internal bool valueInjected;
		Type concrete;

		public InjectionBinding(InjectionBinder owner, Type key) { this.owner = owner; this.key = key; }

		public Type key { get; }
		public object name { get; private set; }
		public object value { get; internal set; }
		public Type concreteType => concrete ?? key;
		public InjectionBindingType type { get; private set; }
		public bool isCrossContext { get; private set; }

		public IInjectionBinding To<T>() => To(typeof(T));
		public IInjectionBinding To(Type concrete)
		{
			if (!key.IsAssignableFrom(concrete))
				throw new InjectionException($"Cannot bind {key.FullName} to {concrete.FullName}: not assignable");
			this.concrete = concrete;
			return this;
		}
		public IInjectionBinding ToValue(object value)
		{
			type = InjectionBindingType.VALUE;
			this.value = value;
			valueInjected = false;
			return this;
		}
		public IInjectionBinding ToSingleton()
		{
			type = InjectionBindingType.SINGLETON;
			value = null;
			return this;
		}
		public IInjectionBinding ToName(object name)
		{
			owner.Rekey(this, name, () => this.name = name);
			return this;
		}
		public IInjectionBinding CrossContext()
		{
			if (!isCrossContext) {
				isCrossContext = true;
				owner.MoveToCrossContext(this);
			}
			return this;
		}
	}

	public class InjectionBinder : IInjectionBinder
	{
		readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();

		public InjectionBinder() { injector = new Injector(this); }

		public IInjector injector { get; }
		public IInjectionBinder crossContextBinder { get; set; }

		public IInjectionBinding Bind<T>() => Bind(typeof(T));
		/// <summary>A new binding for key; it replaces an earlier one of the same key and name here.</summary>
		public IInjectionBinding Bind(Type key)
		{
			var b = new InjectionBinding(this, key);
			bindings[(key, null)] = b;
			return b;
		}

		public IInjectionBinding GetBinding<T>() => GetBinding(typeof(T), null);
		public IInjectionBinding GetBinding<T>(object name) => GetBinding(typeof(T), name);
		public IInjectionBinding GetBinding(Type key, object name = null)
		{
			if (bindings.TryGetValue((key, name), out var b)) return b;
			return crossContextBinder?.GetBinding(key, name);
		}

		public T GetInstance<T>() => (T)GetInstance(typeof(T), null);
		public T GetInstance<T>(object name) => (T)GetInstance(typeof(T), name);
		public object GetInstance(Type key) => GetInstance(key, null);
		public object GetInstance(Type key, object name)
		{
			var b = GetBinding(key, name) as InjectionBinding;
			if (b == null)
				throw new InjectionException("No binding for " + key.FullName + (name != null ? " named '" + name + "'" : "")
					+ ": bind it in the injectionBinder (or bind the signal in the commandBinder)");
			return Resolve(b);
		}

		/// <summary>The instance a binding gives, made and injected with this binder's injector.</summary>
		internal object Resolve(InjectionBinding b)
		{
			var inj = (Injector)injector;
			switch (b.type) {
				case InjectionBindingType.VALUE:
					// Like Strange: a bound value gets its own [Inject] members filled once, on first request.
					if (!b.valueInjected) {
						b.valueInjected = true;
						if (b.value != null) inj.InjectInto(b.value, null, null);
					}
					return b.value;
				case InjectionBindingType.SINGLETON:
					if (b.value == null) {
						var made = inj.Create(b.concreteType);
						b.value = made; // kept before injecting, so singletons may refer to each other
						inj.InjectInto(made, null, null);
					}
					return b.value;
				default:
					return inj.Instantiate(b.concreteType);
			}
		}

		public void Unbind<T>() => Unbind(typeof(T), null);
		public void Unbind<T>(object name) => Unbind(typeof(T), name);
		/// <summary>Removes the binding here; when what this binder sees is a cross-context binding, removes it there.</summary>
		public void Unbind(Type key, object name = null)
		{
			if (!bindings.Remove((key, name)))
				crossContextBinder?.Unbind(key, name);
		}

		public void UnbindAll() => bindings.Clear();

		internal void Rekey(InjectionBinding b, object newName, Action setName)
		{
			if (bindings.TryGetValue((b.key, b.name), out var cur) && cur == b) bindings.Remove((b.key, b.name));
			setName();
			bindings[(b.key, newName)] = b;
		}

		internal void MoveToCrossContext(InjectionBinding b)
		{
			if (!(crossContextBinder is InjectionBinder shared)) return; // this is the shared binder itself (or standalone)
			if (bindings.TryGetValue((b.key, b.name), out var cur) && cur == b) bindings.Remove((b.key, b.name));
			b.owner = shared;
			shared.bindings[(b.key, b.name)] = b;
		}

		/// <summary>An explicit injector.Inject(v) of a bound value counts as its first injection.</summary>
		internal void MarkValueInjected(object target)
		{
			foreach (var b in bindings.Values)
				if (b.type == InjectionBindingType.VALUE && ReferenceEquals(b.value, target)) b.valueInjected = true;
			(crossContextBinder as InjectionBinder)?.MarkValueInjected(target);
		}
	}

	public class Injector : IInjector
	{
		sealed class Point
		{
			public MemberInfo member;
			public Type type;
			public object name;
			public void Set(object target, object value)
			{
				if (member is PropertyInfo p) p.SetValue(target, value);
				else ((FieldInfo)member).SetValue(target, value);
			}
		}

		static readonly ConcurrentDictionary<Type, Point[]> pointCache = new ConcurrentDictionary<Type, Point[]>();
		readonly InjectionBinder binder;
		int depth;

		public Injector(InjectionBinder binder) { this.binder = binder; }

		public object Inject(object target)
		{
			InjectInto(target, null, null);
			binder.MarkValueInjected(target);
			return target;
		}

		public object Inject(object target, IList<Type> valueTypes, IList<object> values) => InjectInto(target, valueTypes, values);

		public object Instantiate(Type type) => InjectInto(Create(type), null, null);

		/// <summary>An instance by the parameterless constructor (public or not), not yet injected.</summary>
		public object Create(Type type)
		{
			if (type.IsInterface || type.IsAbstract)
				throw new InjectionException("Cannot instantiate " + type.FullName + ": it is abstract; bind it To<> a concrete class or ToValue");
			try {
				// In this stub only the parameterless constructor is used and no [PostConstruct]
				// method runs, unlike StrangeIoC, which can inject constructor parameters and then
				// calls [PostConstruct] methods.
				return Activator.CreateInstance(type, true);
			} catch (MissingMethodException e) {
				throw new InjectionException("Cannot instantiate " + type.FullName + ": no parameterless constructor", e);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal object InjectInto(object target, IList<Type> valueTypes, IList<object> values)
		{
			if (target == null) return null;
			var points = Points(target.GetType());
			if (points.Length == 0) return target;
			depth++;
			try {
				if (depth > 64)
					throw new InjectionException("Injection nested too deep (circular dependency?) at " + target.GetType().FullName);
				Dictionary<Type, int> taken = null;
				foreach (var p in points) {
					object v;
					int idx = -1;
					if (valueTypes != null && p.name == null) {
						// Signal values by exact type; a type carried n times fills the first n members of that type in order.
						taken ??= new Dictionary<Type, int>();
						taken.TryGetValue(p.type, out int seen);
						int last = -1, count = 0;
						for (int i = 0; i < valueTypes.Count; i++) {
							if (valueTypes[i] != p.type) continue;
							last = i;
							if (count++ == seen) { idx = i; break; }
						}
						if (idx < 0) idx = last; // more members than values: repeat the last one
						if (idx >= 0) taken[p.type] = seen + 1;
					}
					if (idx >= 0) {
						v = values[idx];
					} else {
						try {
							v = binder.GetInstance(p.type, p.name);
						} catch (InjectionException e) when (!e.Message.Contains("(needed by ")) {
							throw new InjectionException(e.Message + " (needed by " + target.GetType().FullName + "." + p.member.Name + ")", e);
						}
					}
					p.Set(target, v);
				}
			} finally {
				depth--;
			}
			return target;
		}

		/// <summary>[Inject] members, base class first, each class's in declaration order (properties, then fields).</summary>
		static Point[] Points(Type type) => pointCache.GetOrAdd(type, t => {
			var chain = new List<Type>();
			for (var c = t; c != null && c != typeof(object); c = c.BaseType) chain.Insert(0, c);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var list = new List<Point>();
			foreach (var c in chain) {
				foreach (var p in c.GetProperties(flags).OrderBy(m => m.MetadataToken)) {
					var a = p.GetCustomAttribute<InjectAttribute>();
					if (a != null && p.GetIndexParameters().Length == 0)
						list.Add(new Point { member = p, type = p.PropertyType, name = a.name });
				}
				foreach (var f in c.GetFields(flags).OrderBy(m => m.MetadataToken)) {
					var a = f.GetCustomAttribute<InjectAttribute>();
					if (a != null) list.Add(new Point { member = f, type = f.FieldType, name = a.name });
				}
			}
			return list.ToArray();
		});
	}
}
