using System;
using System.Collections.Generic;

namespace Containers.Models
{
    /// <summary>
    /// Saved shape of a storage: its uid and, cell by cell, the thing uid (null for an empty cell) and quantity.
    /// </summary>
    [Serializable]
    public class StorageJson
    {
        [Serializable]
        public class CellJson
        {
            public string Thing;
            public int Quantity;
        }

        public string Uid;
        public List<CellJson> Cells = new List<CellJson>();
    }
}
