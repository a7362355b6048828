using UnityEngine;
using UnityEngine.UI;

namespace Construct
{
    /// <summary>
    /// Outlines a placed building while it is highlighted.
    /// </summary>
    public class UIBuildingHighlight : MonoBehaviour
    {
        private Outline _outline;

        public void SetMaterial(Outline outline)
        {
            _outline = outline;
        }
    }
}
