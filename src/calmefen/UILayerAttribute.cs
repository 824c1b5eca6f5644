using System;

namespace calmefen
{
    /// <summary>
    /// The UI layer a view is placed on; a higher layer draws above the views of lower ones.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UILayerAttribute : Attribute
    {
        public readonly int layer;

        public UILayerAttribute(int layer)
        {
            this.layer = layer;
        }
    }
}
