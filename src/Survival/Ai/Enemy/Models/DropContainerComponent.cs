using System;
using Acme.Gui.Controllers;
using Boxes;
using Containers.Models;
using DropContainers.Models;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Marks a chest prefab: Uid names its drop table, Type is the chest kind the island gave it.
    /// A tap on a main chest opens the main box on its prizes, one roll of its drop table for each
    /// step of the box, rolled on the first tap; when the box has given the last of them, the chest
    /// is taken off its island and destroyed.
    /// </summary>
    public class DropContainerComponent : MonoBehaviour
    {
        private static DropContainerComponent _opened;

        [SerializeField] private string _uid;

        [Inject] private Survival.Models.DropContainers _dropContainers;
        [Inject] private Items _items;
        [Inject] private BoxSettings _boxSettings;
        [Inject] private WindowsController _windows;
        [Inject] private RemoveDropContainer _removeDropContainer;
        [Inject] private DestroyDropContainer _destroyDropContainer;

        private Container _container;

        public DropContainers.Type Type;

        public string Uid => _uid;

        /// <summary>
        /// Takes the chest off its island's list; set when the chest is placed on the island.
        /// </summary>
        public Action RemoveFromIsland { get; set; }

        private void OnMouseUpAsButton()
        {
            if (Type != DropContainers.Type.Main)
                return;

            _opened = this;
            if (_container == null)
            {
                var content = _dropContainers.Get(this).Content;
                var storage = new Storage(new Storage.Settings {Uid = _uid, Size = _boxSettings.Get("MainBox").Costs.Length});
                foreach (var cell in storage.Cells)
                {
                    var prize = content.GetEntries()[0];
                    cell.Put(_items.Get(prize.Uid), prize.Count);
                }

                _container = new Container {Uid = _uid, ItemsToDrop = storage};
                _removeDropContainer.Listen(OnRemoveDropContainer);
                _destroyDropContainer.Listen(OnDestroyDropContainer);
            }

            _windows.Window<MainBoxOpenManager, Container>().Fire(_container);
        }

        private void OnRemoveDropContainer()
        {
            if (_opened == this)
                RemoveFromIsland();
        }

        private void OnDestroyDropContainer()
        {
            if (_opened != this)
                return;

            _removeDropContainer.Unlisten(OnRemoveDropContainer);
            _destroyDropContainer.Unlisten(OnDestroyDropContainer);
            Destroy(gameObject);
        }
    }
}
