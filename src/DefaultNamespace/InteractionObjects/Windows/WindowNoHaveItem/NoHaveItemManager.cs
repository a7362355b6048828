/*
 * Runs a pop-up window that lists the items and amounts still needed. It is opened with a
 * dictionary from item key to amount, which it turns into two parallel arrays in the dictionary's
 * enumeration order for the view. Any of the view's close buttons fires OnBack.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Things.Models;

namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemManager : AbstractWindowManager, IPopUp
    , IOpen<Dictionary<string,int>>
    {
        private readonly NoHaveItemView _view;
        private readonly OnBack _onBack;
        private readonly Items _items;

        public NoHaveItemManager(
            NoHaveItemView view, 
            OnBack onBack,
            Items items
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _items = items;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Dictionary<string, int> needItems)
        {
            // Both arrays are sized to the dictionary, so items[i] and quantity[i] always describe
            // the same entry, for example {wood:3} giving [wood] and [3].
            var items = new Item[needItems.Count];
            var quantity = new int[needItems.Count];
            var i = 0;
            foreach (var item in needItems)
            {
                // _items.Get resolves each key to its item definition for the slot.
                items[i] = _items.Get(item.Key);
                quantity[i] = item.Value;
                i++;
            }
            
            _view.SetItems(items,quantity);
        }
    }
}
