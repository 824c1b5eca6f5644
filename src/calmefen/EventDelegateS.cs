using System.Linq;
using System.Reflection;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A call of a named method on a target, with stored parameters.
    /// </summary>
    public class EventDelegateS
    {
        private MonoBehaviour target;
        private string method;
        private object[] parameters;

        public void Set(MonoBehaviour target, string method)
        {
            this.target = target;
            this.method = method;
        }

        public void SetParammater(object[] parameters)
        {
            this.parameters = parameters;
        }

        public void Execute()
        {
            if (target == null || string.IsNullOrEmpty(method)) {
                return;
            }
            // Null parameters count as none, which matches a parameterless method.
            int count = parameters == null ? 0 : parameters.Length;
            // Takes the first method with this name and parameter count. Parameter types are not
            // compared.
            var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == count);
            if (info == null) {
                Log.Error("EventDelegateS: no method " + method + " on " + target.GetType().Name);
                return;
            }
            // Exceptions thrown by the method arrive wrapped in TargetInvocationException.
            info.Invoke(target, parameters);
        }
    }
}
