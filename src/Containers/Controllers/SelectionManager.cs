/*
 * Tracks one picked cell across registered storages: the first click picks a cell, and the next
 * click or drop moves its stack, then clears the pick. Listeners added with Listen run after every
 * click and every drop that moves something.
 */
using System;
using System.Collections.Generic;
using Containers.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// The cell picked in the open storages: a click picks a cell, a click or a drop on another
    /// cell moves the picked stack there (merging the same thing, else swapping).
    /// </summary>
    public class SelectionManager
    {
        private readonly List<IStorage> _storages = new List<IStorage>();
        private Action _onChange;
        private IStorage _storage;
        /// <summary>
        /// With _storage, -1 means no cell is picked.
        /// </summary>
        private int _index = -1;

        public void Register(params IStorage[] storages)
        {
            _storages.AddRange(storages);
        }

        public void Unregister(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                _storages.Remove(storage);
                // Drops the pick so a later Move never reads a storage that has been closed.
                if (storage == _storage)
                {
                    _storage = null;
                    _index = -1;
                }
            }
        }

        public void Listen(Action onChange)
        {
            _onChange += onChange;
        }

        public void Unlisten(Action onChange)
        {
            _onChange -= onChange;
        }

        public void Refresh()
        {
            _onChange?.Invoke();
        }

        public void OnClick(int index, IStorage storage)
        {
            if (_storage == null)
            {
                // Clicking an empty cell with nothing picked does nothing.
                if (!storage.Cells[index].IsEmpty())
                {
                    _storage = storage;
                    _index = index;
                }
            }
            else
            {
                Move(index, storage);
            }

            Refresh();
        }

        public void OnDrag(int index, IStorage storage)
        {
            // A drop with nothing picked is ignored.
            if (_storage != null)
            {
                Move(index, storage);
                Refresh();
            }
        }

        private void Move(int index, IStorage storage)
        {
            var from = _storage.Cells[_index];
            var to = storage.Cells[index];
            // Dropping a cell on itself only clears the pick.
            if (from != to)
            {
                if (!to.IsEmpty() && to.Thing == from.Thing)
                {
                    // Moves only what fits: from 7 onto 8 with a stack size of 10 moves 2, leaving
                    // 5 behind.
                    var moved = Math.Min(from.Quantity, to.Thing.StackSize - to.Quantity);
                    to.Add(moved);
                    from.Quantity -= moved;
                    if (from.Quantity == 0)
                    {
                        from.Reset();
                    }
                }
                else
                {
                    // Swaps the two cells; an empty target leaves the source empty.
                    var thing = to.Thing;
                    var quantity = to.Quantity;
                    to.Put(from.Thing, from.Quantity);
                    from.Put(thing, quantity);
                }

                // Both storages fire, and when the move stays within one storage it fires twice.
                _storage.Fire();
                storage.Fire();
            }

            _storage = null;
            _index = -1;
        }
    }
}
