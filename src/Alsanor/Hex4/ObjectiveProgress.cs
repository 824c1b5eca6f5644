using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One goal of a level: how far it is and its target, with the goal's icon names.
    /// </summary>
    public class ObjectiveProgress
    {
        public int progress;
        public int target;
        public List<string> objectiveIcons = new List<string>();

        public ObjectiveProgress(int progress, int target)
        {
            this.progress = progress;
            this.target = target;
        }
    }
}
