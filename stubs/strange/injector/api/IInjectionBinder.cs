// Stands in for StrangeIoC's injector api (strange.extensions.injector.api): binder, binding and injector interfaces.
using System;
using System.Collections.Generic;

namespace strange.extensions.injector.api
{
	public enum InjectionBindingType { DEFAULT, VALUE, SINGLETON }

	public interface IInjectionBinding
	{
		Type key { get; }
		object name { get; }
		/// <summary>The value (ToValue), the singleton once made, else null.</summary>
		object value { get; }
		/// <summary>The class instantiated for DEFAULT/SINGLETON (the key itself when no To was given).</summary>
		Type concreteType { get; }
		InjectionBindingType type { get; }
		bool isCrossContext { get; }
		IInjectionBinding To<T>();
		IInjectionBinding To(Type concrete);
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
		IInjectionBinding CrossContext();
	}

	public interface IInjector
	{
		/// <summary>Fills every [Inject] member of target from the binder; returns target.</summary>
		object Inject(object target);
		/// <summary>Like Inject, but members whose type is one of valueTypes take the matching values first
		/// (same type several times: taken in order). Used for the values a signal carries into its command.</summary>
		object Inject(object target, IList<Type> valueTypes, IList<object> values);
		/// <summary>Makes an instance with the parameterless constructor and injects it.</summary>
		object Instantiate(Type type);
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		/// <summary>Binder consulted when this one has no binding (the shared cross-context binder); may be null.</summary>
		IInjectionBinder crossContextBinder { get; set; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		IInjectionBinding GetBinding<T>();
		IInjectionBinding GetBinding<T>(object name);
		IInjectionBinding GetBinding(Type key, object name = null);
		T GetInstance<T>();
		T GetInstance<T>(object name);
		object GetInstance(Type key);
		object GetInstance(Type key, object name);
		void Unbind<T>();
		void Unbind<T>(object name);
		void Unbind(Type key, object name = null);
		/// <summary>Drops every binding of this binder.</summary>
		void UnbindAll();
	}
}
