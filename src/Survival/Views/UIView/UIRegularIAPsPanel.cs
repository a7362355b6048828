/*
 * Shows the bank's coin offers in a pooled list of cells, plus a separate video cell. SetRecipes
 * stores the goods, grows the pool to fit and fills each shown cell with the store item of the
 * same uid. Listen then binds the cells for the stored goods, so it has to follow SetRecipes.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Merchant;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Bank panel: one cell per coin offer, each with the store item of the same uid, and the
    /// free-coins-by-video cell.
    /// </summary>
    public class UIRegularIAPsPanel : AbstractPanel
    {
        [SerializeField]
        private UIIAPCell _cellPrefab;
        [SerializeField]
        private Transform _content;
        [SerializeField]
        private UIVideoCoinsCell _videoCell;

        private readonly List<UIIAPCell> _cells = new List<UIIAPCell>();
        private List<Goods> _goods = new List<Goods>();

        public UIVideoCoinsCell VideoCell => _videoCell;

        public void SetRecipes(List<Goods> goods, List<IAPItem> items)
        {
            // Kept for Listen, which binds only this many cells.
            _goods = goods;
            while (_cells.Count < goods.Count)
            {
                _cells.Add(Instantiate(_cellPrefab, _content, false));
            }

            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].gameObject.SetActive(i < goods.Count);
                // Find returns null when no store item has the goods' uid, and the cell then shows
                // no price.
                if (i < goods.Count)
                    _cells[i].Set(goods[i], items.Find(item => item.Uid == goods[i].Uid));
            }
        }

        public void Listen(Action<Goods> onBuy, Action onVideo)
        {
            for (var i = 0; i < _goods.Count; i++)
            {
                // Captures the goods entry rather than the index, so a click reports the offer
                // itself.
                var goods = _goods[i];
                _cells[i].Listen(() => onBuy(goods));
            }

            _videoCell.Listen(onVideo);
        }

        public override void Unlisten()
        {
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }

            _videoCell.Unlisten();
        }
    }
}
