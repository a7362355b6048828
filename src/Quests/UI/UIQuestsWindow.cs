using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Quests.UI
{
    /// <summary>
    /// Quests window: a header, the quests with their step progress, the quest panels and a close
    /// button.
    /// </summary>
    public class UIQuestsWindow : AbstractWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _quests;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Transform _panels;

        public Transform PanelsRoot => _panels;

        public void Listen(Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _closeButton.Unlisten();
        }

        public void Set(string header, string quests)
        {
            _header.text = header;
            _quests.text = quests;
        }
    }
}
