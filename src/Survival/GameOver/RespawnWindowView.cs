/*
 * Shows the respawn choices: the player's dublon count, one cost button per respawn option and a
 * bank button. Listen hands each button its array index, so the caller matches buttons to its own
 * settings by position. BlockedButton shakes, and DisableButton turns off, every button of a given
 * cost type, and Show and Hide act only after fixed delays.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class RespawnWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Text _dublonPlayer;
        [SerializeField] private ButtonWithCost[] _respawnButtons;
        [SerializeField] private UISimpleButton _bank;
        [SerializeField] private UIDublonView _dublonView;

        public void SetPlayerDublon(int count)
        {
            _dublonPlayer.text = count.ToString();
        }

        public override void Show(Action listen)
        {
            // The listen callback runs after 0.5 s, and the dublon view appears 0.1 s later.
            DOVirtual.DelayedCall(0.5f, listen.Invoke);
            DOVirtual.DelayedCall(0.6f, _dublonView.Show);
        }
        public override void Hide(Action onComplete)
        {
            // Deactivation and onComplete wait 0.9 s, so the caller's next step happens only after
            // that delay.
            DOVirtual.DelayedCall(0.9f, () =>
            {
                gameObject.SetActive(false);
                onComplete();
            });
        }

        public void Listen(Action<int> onButtons, Action onBank)
        {
            for (var i = 0; i < _respawnButtons.Length; i++)
            {
                // Each button reports its own index i back through onButtons.
                _respawnButtons[i].Listen(onButtons, i);
            }
            _bank.Listen(onBank);
        }

        public override void Unlisten()
        {
            foreach (var respawnButton in _respawnButtons)
            {
                respawnButton.Unlisten();
            }
            _bank.Unlisten();
        }

        public void BlockedButton(ButtonWithCost.CostType type)
        {
            foreach (var respawnButton in _respawnButtons)
            {
                if (respawnButton.GetType() == type)
                {
                    BlockedButton(respawnButton);
                }
            }
        }

        private void BlockedButton(ButtonWithCost button)
        {
            // Any running tween is completed first, which keeps repeated shakes from stacking on a
            // displaced position.
            button.transform.DOKill(true);
            button.transform.DOShakePosition(0.5f, 5f, 10);
        }

        public void SetButton(int index, int cost)
        {
            // The respawn manager passes 0 for a video option, the dublon cost for a dublon option
            // and -1 otherwise.
            _respawnButtons[index].SetType(cost);
        }

        public void DisableButton(ButtonWithCost.CostType type)
        {
            foreach (var respawnButton in _respawnButtons)
            {
                if (respawnButton.GetType() == type)
                {
                    // Only the component is disabled; the object stays visible.
                    respawnButton.enabled = false;
                }
            }
        }
    }
}
