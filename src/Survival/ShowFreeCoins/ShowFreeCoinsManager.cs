using UnityEngine;
using Zenject;

namespace Survival.ShowFreeCoins
{
    /// <summary>
    /// HUD panel that shows how many free-coin videos the bank has ready, while the bank is
    /// closed.
    /// </summary>
    public class ShowFreeCoinsManager : IHud
    {
        /// <summary>
        /// Videos ready and the most there can be.
        /// </summary>
        public class Set : Signal<int, int, Set>
        {
        }

        public class Hide : Signal<Hide>
        {
        }

        private readonly UIFreeCoinsView _view;
        private readonly Set _set;
        private readonly Hide _hide;

        public ShowFreeCoinsManager(UIFreeCoinsView view, Set set, Hide hide)
        {
            _view = view;
            _set = set;
            _hide = hide;
        }

        public string Uid => "FreeCoins";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _set.Listen(_view.Show);
            _hide.Listen(_view.Hide);
        }

        public void Unlisten()
        {
            _set.Unlisten(_view.Show);
            _hide.Unlisten(_view.Hide);
        }
    }
}
