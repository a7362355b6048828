/*
 * Treats the cells of several storages as one row. Count, Put and Remove find cells by the thing's
 * uid. Put and Remove check the amount first and then change cells in place, and each change ends
 * with Fire on every storage, so the listeners of any of them hear of it. The selected cell is
 * kept as an object and is reported only while it is not empty.
 */
using System;
using System.Linq;
using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// Works on the cells of one or more storages as one container: counts things, puts them into
    /// stacks and empty cells, takes them out, and keeps the selected cell. Every change is announced
    /// through the storages' Fire.
    /// </summary>
    public class StackContainer
    {
        private readonly Items _items;
        private readonly Storage[] _storages;
        private Cell _selected;

        public StackContainer(Items items, params Storage[] storages)
        {
            _items = items;
            _storages = storages;
        }

        /// <summary>
        /// Only the first storage is exposed. The cells of the others are reached only through the
        /// combined Cells.
        /// </summary>
        public IStorage Storage => _storages[0];

        /// <summary>
        /// Built anew on every read, with the storages in the order given. With a 6-cell storage
        /// and a 12-cell storage, index 7 is the second cell of the second storage.
        /// </summary>
        private Cell[] Cells => _storages.SelectMany(s => s.Cells).ToArray();

        /// <summary>
        /// The listener is added to each storage, and every change fires every storage. With two
        /// storages, one Put or Remove calls the listener twice.
        /// </summary>
        public void Listen(Action listener)
        {
            foreach (var storage in _storages)
            {
                storage.Listen(listener);
            }
        }

        public void Unlisten(Action listener)
        {
            foreach (var storage in _storages)
            {
                storage.Unlisten(listener);
            }
        }

        public int Count(string uid)
        {
            return Cells.Where(c => !c.IsEmpty() && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);
        }

        public int Count(ThingType thing)
        {
            return Count(thing.Uid);
        }

        public bool Contains(ThingType thing)
        {
            return Count(thing) > 0;
        }

        /// <summary>
        /// An empty cell counts as a full stack, and a stack of this thing counts its free part,
        /// clamped at zero. A cell holding another thing counts nothing. With stack size 10, one
        /// cell holding 7 and two empty cells, room is 3 + 10 + 10 = 23.
        /// </summary>
        public bool IsEnoughSpace(ThingType thing, int amount)
        {
            var item = _items.Get(thing);
            var room = 0;
            foreach (var cell in Cells)
            {
                if (cell.IsEmpty())
                {
                    room += item.StackSize;
                }
                else if (cell.Thing.Uid.Uid == thing.Uid)
                {
                    room += Math.Max(0, item.StackSize - cell.Quantity);
                }
            }

            return room >= amount;
        }

        /// <summary>
        /// Fills the stacks of this thing first, then empty cells; puts nothing when it does not all fit.
        /// </summary>
        public bool Put(ThingType thing, int amount)
        {
            if (!IsEnoughSpace(thing, amount))
            {
                return false;
            }

            var item = _items.Get(thing);
            // One snapshot of the cells serves both passes. With stack size 10, one stack of 7 and
            // two empty cells, putting 15 tops the stack up by 3, then puts 10 and 2 into the
            // empty cells.
            var cells = Cells;
            foreach (var cell in cells.Where(c => !c.IsEmpty() && c.Thing.Uid.Uid == thing.Uid))
            {
                var put = Math.Min(amount, item.StackSize - cell.Quantity);
                if (put <= 0)
                {
                    continue;
                }

                cell.Add(put);
                amount -= put;
            }

            // IsEmpty is read as this loop runs, so stacks filled in the first pass are not taken
            // as empty. The space check already passed, so the amount is all placed here.
            foreach (var cell in cells.Where(c => c.IsEmpty()))
            {
                if (amount <= 0)
                {
                    break;
                }

                var put = Math.Min(amount, item.StackSize);
                cell.Put(item, put);
                amount -= put;
            }

            Fire();
            return true;
        }

        /// <summary>
        /// Takes the amount from the last stacks first; takes nothing when there is not that much.
        /// </summary>
        public bool Remove(ThingType thing, int amount = 1)
        {
            if (Count(thing) < amount)
            {
                return false;
            }

            // Cells are walked from the end, so the last storage's last stacks empty first. A cell
            // brought to zero is reset so that it no longer names the thing.
            foreach (var cell in Cells.Reverse().Where(c => !c.IsEmpty() && c.Thing.Uid.Uid == thing.Uid))
            {
                var take = Math.Min(amount, cell.Quantity);
                cell.Quantity -= take;
                amount -= take;
                if (cell.Quantity == 0)
                {
                    cell.Reset();
                }

                if (amount == 0)
                {
                    break;
                }
            }

            // A selection that this removal emptied is dropped, so a cell later refilled with
            // another thing is not still selected.
            if (_selected != null && _selected.IsEmpty())
            {
                _selected = null;
            }

            Fire();
            return true;
        }

        public void Select(int index)
        {
            // Keeps the cell object, not the index, and throws when the index is outside the
            // combined cells.
            _selected = Cells[index];
        }

        public Cell Selected()
        {
            return _selected != null && !_selected.IsEmpty() ? _selected : null;
        }

        public void Deselect()
        {
            _selected = null;
        }

        private void Fire()
        {
            foreach (var storage in _storages)
            {
                storage.Fire();
            }
        }
    }
}
