using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The player's inventory in the backpack window: the backpack and belt cells, where a tap or a
    /// drag picks an item and a tap or a drop on another cell moves it there, also into the panel
    /// shown beside it.
    /// </summary>
    public class InventoryInfoManagerNEW : IBackpack
    {
        private readonly UIInventoryInfoPanelNEW _view;
        private readonly SelectionManager _selection;
        private readonly IStorage _backpack;
        private readonly IStorage _belt;
        private readonly UIDragItem _dragItem;
        private readonly PlayerManager _playerManager;

        public InventoryInfoManagerNEW(UIInventoryInfoPanelNEW view, SelectionManager selection,
            [Inject(Id = "Backpack")] IStorage backpack, [Inject(Id = "Belt")] IStorage belt, UIDragItem dragItem,
            PlayerManager playerManager)
        {
            _view = view;
            _selection = selection;
            _backpack = backpack;
            _belt = belt;
            _dragItem = dragItem;
            _playerManager = playerManager;
        }

        public string Uid => "InventoryInfoNEW";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.SetEquipment(_backpack, new Storage(new Storage.Settings()));
            _view.SetBelt(_belt);
            var player = _playerManager.GetPlayerJson();
            _view.Set(player.Name, player.Health.Value, player.Health.Max);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Register(_backpack, _belt);
            _selection.Listen(_view.Refresh);
            _view.Listen(_selection.OnClick, _selection.OnDrag, _selection.OnClick, _selection.OnDrag,
                () => { }, () => { }, () => { }, _dragItem);
        }

        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_backpack, _belt);
            _view.Unlisten();
        }
    }
}
