using System;
using Containers;
using Containers.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// HUD panel of the belt: shows its cells as they change, selects the tapped one as the held item, hides them
    /// while swimming, and points at the cell a crafted item went to.
    /// </summary>
    public class HudBeltManager : IHud
    {
        private readonly UIHudBeltPanel _view;
        private readonly IStorage _belt;
        private readonly HideBeltBar _hideBeltBar;
        private readonly StackContainer _container;

        public HudBeltManager(UIHudBeltPanel view, [Inject(Id = "Belt")] IStorage belt, HideBeltBar hideBeltBar,
            StackContainer container)
        {
            _view = view;
            _belt = belt;
            _hideBeltBar = hideBeltBar;
            _container = container;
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
            _view.Listen(OnCell);
            _container.Listen(_view.Refresh);
        }

        public void Unlisten()
        {
            _hideBeltBar.Unlisten(OnHideBeltBar);
            _view.Unlisten();
            _container.Unlisten(_view.Refresh);
        }

        public void OnBelt(Item item)
        {
            _view.Refresh();
            var index = Array.FindIndex(_belt.Cells, c => c.Thing == item);
            if (index >= 0)
                _view.Flash(index);
        }

        /// <summary>
        /// The belt's cells come first in the player's container, so a belt index selects there.
        /// </summary>
        private void OnCell(int index, IStorage belt)
        {
            _container.Select(index);
        }

        private void OnHideBeltBar(bool hide)
        {
            _view.Show(!hide);
        }
    }
}
