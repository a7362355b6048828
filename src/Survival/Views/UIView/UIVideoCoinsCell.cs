using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Bank cell for free coins by video: how many videos are ready of the maximum, and the time
    /// until the next one.
    /// </summary>
    public class UIVideoCoinsCell : MonoBehaviour
    {
        [SerializeField]
        private Text _ready;
        [SerializeField]
        private Text _time;
        [SerializeField]
        private UISimpleButton _videoButton;

        public void Listen(Action onVideo)
        {
            _videoButton.Listen(onVideo);
        }

        public void Unlisten()
        {
            _videoButton.Unlisten();
        }

        public void SwitchTimer(int ready, int max)
        {
            _ready.text = ready + "/" + max;
            _time.gameObject.SetActive(ready < max);
        }

        public void Activate(bool active)
        {
            _videoButton.gameObject.SetActive(active);
        }

        public void SetTime(string time)
        {
            _time.text = time;
        }
    }
}
