/*
 * Holds one row of cells and a list of change listeners. Resize and Clear change the row and then
 * call Fire, which runs every listener. The settings object is kept, and its Size is rewritten on
 * each Resize.
 */
using System;
using System.Collections.Generic;

namespace Containers.Models
{
    /// <summary>
    /// The cells of one container (backpack, belt, chest...). Changes are announced to its listeners by Fire.
    /// </summary>
    public class Storage : IStorage
    {
        public class Settings
        {
            public string Uid;
            public int Size;
            public bool Resizable;
        }

        /// <summary>
        /// A List, so one listener added twice is called twice, and Unlisten removes one copy at a
        /// time.
        /// </summary>
        private readonly List<Action> _listeners = new List<Action>();
        private readonly Settings _settings;

        public Storage(Settings settings)
        {
            _settings = settings;
            // Resize reads the current Cells, so an empty array must be in place first.
            Cells = new Cell[0];
            Resize(settings.Size);
        }

        public string Uid => _settings.Uid;

        public bool Resizable => _settings.Resizable;

        public Cell[] Cells { get; private set; }

        public void Listen(Action listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire()
        {
            // Runs over a copy, so a listener may Listen or Unlisten while it is being called.
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }

        public void Clear()
        {
            foreach (var cell in Cells)
            {
                cell.Reset();
            }

            Fire();
        }

        /// <summary>
        /// Grows or shrinks the row; kept cells keep their things.
        /// </summary>
        public void Resize(int size)
        {
            var cells = new Cell[size];
            for (var i = 0; i < size; i++)
            {
                // Kept cells are the same objects. Growing from 12 to 14 adds two empty cells, and
                // shrinking to 10 drops the last two together with their things.
                cells[i] = i < Cells.Length ? Cells[i] : new Cell();
            }

            Cells = cells;
            _settings.Size = size;
            Fire();
        }
    }
}
