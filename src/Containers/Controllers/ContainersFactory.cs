/*
 * Keeps one storage and one stack container per uid and moves their cells to and from the player
 * save. _saved holds the last loaded or saved data for every uid. Stack fills a new storage from
 * that data, and Load fills storages that already exist, so the order of making and loading does
 * not matter.
 */
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Save.Models;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// Makes the player's containers by uid and keeps them, so the same uid always gives the same
    /// storage. Saved cells are loaded from the player save into the storages, also into those made
    /// after the load, and written back on save.
    /// </summary>
    public class ContainersFactory
    {
        private readonly Items _items;
        /// <summary>
        /// _containers and _storages always gain the same uid together, in Stack.
        /// </summary>
        private readonly Dictionary<string, StackContainer> _containers = new Dictionary<string, StackContainer>();
        private readonly Dictionary<string, Storage> _storages = new Dictionary<string, Storage>();
        private readonly Dictionary<string, StorageJson> _saved = new Dictionary<string, StorageJson>();

        public ContainersFactory(Items items)
        {
            _items = items;
        }

        /// <summary>
        /// A second call with a uid already made returns the first container and ignores the new
        /// settings.
        /// </summary>
        public StackContainer Stack(Storage.Settings settings)
        {
            if (_containers.TryGetValue(settings.Uid, out var container))
            {
                return container;
            }

            var storage = new Storage(settings);
            container = new StackContainer(_items, storage);
            _storages.Add(settings.Uid, storage);
            _containers.Add(settings.Uid, container);
            // Applies data loaded before this storage was made.
            if (_saved.TryGetValue(settings.Uid, out var json))
            {
                Fill(storage, json);
            }

            return container;
        }

        public void ResizeStorage(string uid, int size)
        {
            // The uid must already have been made by Stack, or the dictionary indexer throws
            // KeyNotFoundException.
            _storages[uid].Resize(size);
        }

        /// <summary>
        /// The storages stay registered and are only emptied, so Stack keeps returning the same
        /// containers.
        /// </summary>
        public void RemoveAllContainers()
        {
            _saved.Clear();
            foreach (var storage in _storages.Values)
            {
                storage.Clear();
            }
        }

        public void Load(PlayerJson player)
        {
            _saved.Clear();
            if (player.Containers == null)
            {
                return;
            }

            foreach (var json in player.Containers)
            {
                // When the save repeats a uid, the later entry wins here, though Fill runs for
                // each.
                _saved[json.Uid] = json;
                if (_storages.TryGetValue(json.Uid, out var storage))
                {
                    Fill(storage, json);
                }
            }
        }

        public void Save(PlayerJson player)
        {
            // Entries for storages not made in this session are left as loaded and are written
            // back unchanged.
            foreach (var storage in _storages.Values)
            {
                _saved[storage.Uid] = new StorageJson
                {
                    Uid = storage.Uid,
                    Cells = storage.Cells.Select(cell => new StorageJson.CellJson
                    {
                        Thing = cell.IsEmpty() ? null : cell.Thing.Uid.Uid,
                        Quantity = cell.IsEmpty() ? 0 : cell.Quantity
                    }).ToList()
                };
            }

            player.Containers = _saved.Values.ToList();
        }

        /// <summary>
        /// A saved storage of another size is resized to it.
        /// </summary>
        private void Fill(Storage storage, StorageJson json)
        {
            // For example, three saved cells in a five-cell storage shrink it to three, so every
            // saved index exists.
            if (storage.Cells.Length != json.Cells.Count)
            {
                storage.Resize(json.Cells.Count);
            }

            for (var i = 0; i < json.Cells.Count; i++)
            {
                var cell = json.Cells[i];
                // A cell with no thing, or with a quantity of zero or less, loads as empty.
                if (string.IsNullOrEmpty(cell.Thing) || cell.Quantity <= 0)
                {
                    storage.Cells[i].Reset();
                }
                else
                {
                    storage.Cells[i].Put(_items.Get(cell.Thing), cell.Quantity);
                }
            }

            // Fired once after all cells are set, so listeners see the whole loaded state.
            storage.Fire();
        }
    }
}
