/*
 * Lists quests in a pool of cells that only grows. Set creates cells until there are as many as
 * quests, fills the first ones in order and hides the rest. Listen binds each cell's take button
 * to that cell's index.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Quest list panel: one cell per quest in the order given; a cell reports its index when its
    /// reward is taken.
    /// </summary>
    public class UINewQuestsPanel : AbstractPanel
    {
        [SerializeField]
        private UINewQuestCell _cellPrefab;
        [SerializeField]
        private Transform _content;
        [SerializeField]
        private UISimpleButton _showButton;

        private readonly List<UINewQuestCell> _cells = new List<UINewQuestCell>();

        public void Set(List<QuestsNewManager.QuestJson> quests)
        {
            while (_cells.Count < quests.Count)
            {
                // Cells are never destroyed; with 5 cells and 3 quests, cells 3 and 4 are hidden
                // and kept for later.
                _cells.Add(Instantiate(_cellPrefab, _content, false));
            }

            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].gameObject.SetActive(i < quests.Count);
                if (i < quests.Count)
                    _cells[i].Set(quests[i]);
            }
        }

        public void Listen(Action<int> onTake, Action onShow)
        {
            // Binds every pooled cell, hidden ones too; cells made by a later Set get no action
            // until Listen runs again.
            for (var i = 0; i < _cells.Count; i++)
            {
                var index = i;
                _cells[i].Listen(() => onTake(index));
            }

            _showButton.Listen(onShow);
        }

        public override void Unlisten()
        {
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }

            _showButton.Unlisten();
        }
    }
}
