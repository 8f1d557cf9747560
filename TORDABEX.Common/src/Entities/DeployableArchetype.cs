using System;

namespace TORDABEX.Common.Entities
{
    /// <summary>Indica que un archetipo que define características de formularios y validaciones y se desea exponer al mundo exterior.</summary>
    public class DeployableArchetype : Attribute
    {
        /// <summary>
        /// Defaults to an empty string. The constructor argument is not stored here.
        /// </summary>
        public string Applicables = "";
        public DeployableArchetype(string restrictedto = "")
        { }
    }
}
