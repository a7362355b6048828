/*
 * Queues "item received" splashes and shows them one at a time, each for SHOW_TIME seconds. Each
 * shown item schedules the next through a delayed call, until the queue empties and the root is
 * hidden. Only the icon and caption of each item are displayed.
 */
using System.Collections.Generic;
using DG.Tweening;
using Survival.Views.PrimitiveView.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.PrimitiveView
{
    /// <summary>
    /// "Item received" splash: shows one item at a time for a few seconds; items that arrive
    /// meanwhile wait in a queue.
    /// </summary>
    public class SplashView : MonoBehaviour
    {
        private const float SHOW_TIME = 2f;

        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _text;

        private readonly Queue<ItemAdd> _queue = new Queue<ItemAdd>();
        /// <summary>
        /// True from the first ShowNext until the queue runs dry; while it is set, new items are
        /// only enqueued.
        /// </summary>
        private bool _showing;

        public void ShowItemGet(ItemAdd item)
        {
            _queue.Enqueue(item);
            // Starts the chain only when idle; otherwise the running delay picks the item up.
            if (!_showing)
                ShowNext();
        }

        private void ShowNext()
        {
            if (_queue.Count == 0)
            {
                _showing = false;
                _root.SetActive(false);
                return;
            }

            _showing = true;
            var item = _queue.Dequeue();
            _icon.sprite = item.Icon;
            _text.text = item.Text;
            _root.SetActive(true);
            // Three items enqueued at once show at 0, 2 and 4 seconds, and the root hides at 6.
            DOVirtual.DelayedCall(SHOW_TIME, ShowNext);
        }
    }
}
