using System;
using Containers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// HUD panel of the belt: shows its cells, hides them while swimming, and points at the cell
    /// a crafted item went to.
    /// </summary>
    public class HudBeltManager : IHud
    {
        private readonly UIHudBeltPanel _view;
        private readonly IStorage _belt;
        private readonly HideBeltBar _hideBeltBar;

        public HudBeltManager(UIHudBeltPanel view, [Inject(Id = "Belt")] IStorage belt, HideBeltBar hideBeltBar)
        {
            _view = view;
            _belt = belt;
            _hideBeltBar = hideBeltBar;
        }

        public string Uid => "Belt";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.SetBelt(_belt);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _hideBeltBar.Listen(OnHideBeltBar);
        }

        public void Unlisten()
        {
            _hideBeltBar.Unlisten(OnHideBeltBar);
        }

        public void OnBelt(Item item)
        {
            _view.Refresh();
            var index = Array.FindIndex(_belt.Cells, c => c.Thing == item);
            if (index >= 0)
                _view.Flash(index);
        }

        private void OnHideBeltBar(bool hide)
        {
            _view.Show(!hide);
        }
    }
}
