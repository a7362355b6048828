/*
 * Mirrors an IStorage with a pool of UIDragCell clones. Initialize grows the pool to the storage
 * size, hides surplus cells and refreshes. Each clone's closures carry its index back into
 * OnClick, OnBeginDrag and OnDrop. Those pass the index with the storage to the actions set by
 * Listen, and also show or hide the shared drag icon. Initialize must run before Refresh, which
 * reads _storage.
 */
using System;
using System.Collections.Generic;
using Containers;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Shows the cells of a storage, one UIDragCell each, and reports taps and drops with the cell
    /// index and the storage.
    /// </summary>
    public class UIDragContainerDisplay : MonoBehaviour
    {
        [SerializeField]
        private UIDragCell _cellPrefab;
        [SerializeField]
        private Transform _content;

        private IStorage _storage;
        private Action<int, IStorage> _onClick;
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;

        public List<UIDragCell> Cells { get; } = new List<UIDragCell>();

        public void Initialize(IStorage storage)
        {
            _storage = storage;
            // The prefab is hidden so only its clones appear; clones start inactive as well, which
            // the visibility loop below reverses for the cells in use.
            _cellPrefab.gameObject.SetActive(false);
            // The pool only grows: 12 cells followed by an 8-cell storage keeps all 12 clones and
            // hides cells 8 to 11.
            while (Cells.Count < storage.Cells.Length)
            {
                // Declared inside the loop, so each cell's closures capture their own position
                // rather than the final count.
                var index = Cells.Count;
                var cell = Instantiate(_cellPrefab, _content, false);
                cell.Listen(() => OnClick(index), () => OnBeginDrag(index), () => OnDrop(index));
                Cells.Add(cell);
            }

            for (var i = 0; i < Cells.Count; i++)
            {
                Cells[i].gameObject.SetActive(i < storage.Cells.Length);
            }

            Refresh();
        }

        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
        }

        public void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
            _dragItem = null;
        }

        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                // Only the first _storage.Cells.Length clones are updated; hidden extras keep
                // whatever they last showed.
                Cells[i].Set(_storage.Cells[i]);
            }
        }

        private void OnClick(int index)
        {
            _onClick?.Invoke(index, _storage);
        }

        /// <summary>
        /// A drag starts by picking its cell, as a click does.
        /// </summary>
        private void OnBeginDrag(int index)
        {
            _onClick?.Invoke(index, _storage);
            var cell = _storage.Cells[index];
            if (_dragItem != null && cell.Thing != null)
                _dragItem.Show(cell.Thing.Icon);
        }

        private void OnDrop(int index)
        {
            if (_dragItem != null)
                _dragItem.Hide();
            _onDrag?.Invoke(index, _storage);
        }
    }
}
