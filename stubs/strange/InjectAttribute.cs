// Stands in for StrangeIoC's [Inject] attribute; kept in the global namespace so every file that imports any strange namespace sees it.
using System;

/// <summary>Marks a property (or field) to be filled by the injector. A name picks a named binding (ToName).</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class InjectAttribute : Attribute
{
	public InjectAttribute() { }
	public InjectAttribute(object name) { this.name = name; }
	public object name { get; }
}
