// Replacement for the maker's GUI framework (Acme.Gui): the HUD root of the scene's interface.
// UIHudController attaches HUD panels (IPanel managers) under its UIHudInterface child and listens to them;
// window views and other views of the HUD may be parented under it as well.
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui
{
    public class UIHudController : MonoBehaviour
    {
        [SerializeField]
        private UIHudInterface _interface;

        private readonly List<IPanel> _attached = new List<IPanel>();

        private Transform Root => _interface != null ? _interface.transform : transform;

        /// Stand-in-only: the views of the HUD panels that are attached and active, and of the other views
        /// that put themselves on the HUD (not windows), in sibling order.
        public IEnumerable<MonoBehaviour> Panels
        {
            get
            {
                var roots = _interface != null ? new[] { transform, _interface.transform } : new[] { transform };
                return roots.SelectMany(r => r.Cast<Transform>())
                    .Select(child => child.GetComponent<AbstractPanel>() ?? child.GetComponents<MonoBehaviour>()
                        .FirstOrDefault(b => !(b is AbstractWindowPrefab) && !(b is UIHudInterface)))
                    .Where(panel => panel != null && panel.gameObject.activeInHierarchy)
                    .ToList();
            }
        }

        public void Attach(IPanel panel)
        {
            if (_attached.Contains(panel)) return;
            _attached.Add(panel);
            panel.Attach(Root);
            panel.Listen();
        }

        public void Detach(IPanel panel)
        {
            if (!_attached.Remove(panel)) return;
            panel.Unlisten();
            panel.Detach();
        }
    }

    /// The HUD's interface layer (a child of UIHudController) that HUD panels are attached under.
    public class UIHudInterface : MonoBehaviour
    {
    }
}
