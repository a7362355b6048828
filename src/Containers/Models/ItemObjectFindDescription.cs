using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    /// <summary>
    /// Sits on an item cell and holds the item it describes.
    /// </summary>
    public class ItemObjectFindDescription : MonoBehaviour
    {
        private Item _item;

        public void SetItem(Item item)
        {
            _item = item;
        }
    }
}
