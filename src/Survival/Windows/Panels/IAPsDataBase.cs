using System.Collections.Generic;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The store products of the bank (asset "IAPsDataBase").
    /// </summary>
    public class IAPsDataBase : ScriptableObject
    {
        [SerializeField]
        private List<IAPItem> _items = new List<IAPItem>();

        public IEnumerable<IAPItem> GetAll()
        {
            return _items;
        }
    }
}
