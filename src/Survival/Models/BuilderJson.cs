using System.Collections.Generic;
using Construct;

namespace Survival.Models
{
    /// <summary>
    /// Saved raft: every placed section.
    /// </summary>
    [System.Serializable]
    public class BuilderJson
    {
        public List<Section> Sections = new List<Section>();
    }
}
