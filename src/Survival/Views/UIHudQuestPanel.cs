/*
 * Shows quest shortcuts using a fixed pool of UIQuestButton children, each addressed by quest uid.
 * Add claims the first inactive button, while Show, Remove, Highlight and Shade find a button by
 * its current uid. Listen wires each click to report that uid and stores a callback that runs
 * whenever the panel is enabled.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UIQuestButton[] _buttons;

        private Action _onActive;

        public void Add(string uid, Sprite icon)
        {
            // When every button is already active, the quest is not shown and nothing is reported.
            try
            {
                var button = _buttons.FirstOrDefault(x => !x.gameObject.activeInHierarchy);

                if (button == null) return;

                button.Show(uid, icon);
                button.Highlight();
            }
            catch (InvalidOperationException ex)
            {
                Debug.LogError($"InvalidOperationException {ex.Message}");
            }
        }

        public void Show(string uid, Sprite icon)
        {
            var button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Show(uid, icon);
            }
        }

        public void Remove(string uid)
        {
            var button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Hide();
            }
        }

        public void Highlight(string uid)
        {
            var button = _buttons.FirstOrDefault(x => x != null && x.Uid == uid);
            
            if (button != null)
            {
                button.Highlight();
            }
        }

        public void Shade(string uid)
        {
            var button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Shade();
            }
        }

        public void Listen(Action<string> onClick, Action onActive)
        {
            _onActive = onActive;
            
            for (int i = 0; i < _buttons.Length; i++)
            {
                var button = _buttons[i];
                // The lambda reads button.Uid at click time, so a reused button reports the uid it
                // holds then, not the one it held at Listen.
                _buttons[i].Listen(() => onClick(button.Uid));
            }
        }

        public override void Unlisten()
        {
            foreach (var button in _buttons)
            {
                // Buttons destroyed before the panel compare false here and are skipped.
                if (button)
                {
                    button.Unlisten();
                }
            }
        }
        
        private void OnEnable()
        {
            // Null until Listen has been called.
            _onActive?.Invoke();
        }
    }
}
