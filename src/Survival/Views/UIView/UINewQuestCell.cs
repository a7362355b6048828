using System;
using System.Linq;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// One quest in the quest list: its icon, the progress of its conditions, a "new" mark and the
    /// button that takes the reward once the quest is done.
    /// </summary>
    public class UINewQuestCell : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _progress;
        [SerializeField]
        private GameObject _new;
        [SerializeField]
        private UISimpleButton _takeButton;

        public void Set(QuestsNewManager.QuestJson quest)
        {
            _icon.SetSprite(quest.Icon);
            _progress.text = string.Join("\n", quest.Conditions.Select(c => $"{c.Count}/{c.Max}"));
            _new.SetActive(quest.State == QuestsNewManager.State.New);
            _takeButton.gameObject.SetActive(quest.State == QuestsNewManager.State.Done);
        }

        public void Listen(Action onTake)
        {
            _takeButton.Listen(onTake);
        }

        public void Unlisten()
        {
            _takeButton.Unlisten();
        }
    }
}
