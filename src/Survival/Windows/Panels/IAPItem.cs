using System;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// A store product as the bank shows it: the goods uid it sells, its price text and its icon.
    /// </summary>
    [Serializable]
    public class IAPItem
    {
        public string Uid;
        public string Price;
        public string Icon;
    }
}
