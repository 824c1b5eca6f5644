using UnityEngine;

namespace calmefen
{
    public partial class ActionS
    {
        /// <summary>
        /// A host that lives for the whole run, for coroutines of objects that are not components.
        /// </summary>
        public static MonoBehaviour GetActionDelegate()
        {
            return Runner.Instance;
        }
    }
}
