using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// HUD bar with the player's level, the progress to the next level and the last experience
    /// gain.
    /// </summary>
    public class UIHudStatusBar : AbstractPanel
    {
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Image _progress;
        [SerializeField]
        private Text _expirience;
        [SerializeField]
        private Animator _expirienceAnimator;

        public void SetLevel(int level)
        {
            _level.text = level.ToString();
        }

        public void SetProgress(float progress)
        {
            _progress.fillAmount = Mathf.Clamp(progress, 0, 1);
        }

        public void ShowExpirience(string text)
        {
            _expirience.text = text;
            _expirienceAnimator.SetTrigger("Show");
        }
    }
}
