using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Pause menu: go back to the game or start a new one.
    /// </summary>
    public class UIPauseWindow : SlidingWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _resumeButton;
        [SerializeField]
        private UISimpleButton _newGameButton;

        public void Listen(Action onResume, Action onNewGame)
        {
            _resumeButton.Listen(onResume);
            _newGameButton.Listen(onNewGame);
            ListenClose(onResume);
        }

        public override void Unlisten()
        {
            _resumeButton.Unlisten();
            _newGameButton.Unlisten();
        }
    }
}
