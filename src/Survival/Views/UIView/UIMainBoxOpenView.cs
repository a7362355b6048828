/*
 * Box-opening window. It binds its close buttons and open button, and chooses between a free,
 * video or coins open mode. It also keeps a list of prize slots created from a prefab under a
 * layout. Button binding and unbinding go through ListenWindow and UnlistenWindow; the Unlisten
 * override does nothing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Things.Models;

namespace Survival.Views.UIView
{
    public class UIMainBoxOpenView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton[] _close;
        
        [SerializeField,Header("Кнопка открыть")]
        private UISimpleButton _open;
        [SerializeField]
        private GameObject _forVideo;
        [SerializeField]
        private GameObject _forCoins;
        [SerializeField]
        private GameObject _forFree;
        [SerializeField]
        private Text _textVideoShow;
        [SerializeField]
        private Text _textBoxRenew;
        [SerializeField]
        private Text _cost;

        [SerializeField, Header("Ячейки")]
        private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField]
        private Transform _layout;
        private int _framePause;

        /// <summary>
        /// Created on the first AddPrizeForShow; its order matches the slots' order under the
        /// layout.
        /// </summary>
        private List<UIUpgradableResultSlot> _prizes;	
        
        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (var c in _close)
                c.Listen(onClose);
            
            _open.Listen(onOpen);
        }

        /// <summary>
        /// Returns at once if the list is null or empty. Otherwise it destroys each slot's
        /// GameObject at the end of the frame and empties the list.
        /// </summary>
        public void ClearPrizes()
        {
            if (_prizes == null || _prizes.Count == 0)
            {
                return;
            }
            
            
            for (var i = 0; i < _prizes.Count; i++)
            {
                Destroy(_prizes[i].gameObject);
            }

            _prizes.Clear();
        }
        
        /// <summary>
        /// A cost of -1 selects free mode and the box-renew text. Any other cost lets forCoins
        /// choose between the coins and video groups. The cost text is written even in video mode,
        /// and defaults to 0.
        /// </summary>
        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            if (cost == -1)
            {
                _forFree.SetActive(true);
                _forVideo.SetActive(false);
                _forCoins.SetActive(false);
                _textVideoShow.gameObject.SetActive(false);
                _textBoxRenew.gameObject.SetActive(true);
            }
            else
            {
                _forFree.SetActive(false);
                _forVideo.SetActive(!forCoins);
                _forCoins.SetActive(forCoins);
                _cost.text = cost.ToString();
                _textBoxRenew.gameObject.SetActive(false);
                _textVideoShow.gameObject.SetActive(!forCoins);
            }
            
        }

        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }

        /// <summary>
        /// The slot is created under the layout with its local transform kept. Its sibling index is
        /// set to the current prize count, so the third prize lands at index 2, right after the
        /// earlier ones.
        /// </summary>
        public void AddPrizeForShow(Things.Models.Item item, int count)
        {
            if (_prizes == null)
            {
                _prizes = new List<UIUpgradableResultSlot>();
            }
            
            UIUpgradableResultSlot slot = Instantiate(_prefabItemSlot, _layout, false);
            slot.transform.SetSiblingIndex(_prizes.Count);
            slot.Set(item, count, true, true, -1);
            
            _prizes.Add(slot);
        }

        /// <summary>
        /// The index must be valid in the current list. RemoveAt shifts later prizes down by one,
        /// so their indices change.
        /// </summary>
        public void RemovePrize(int index)
        {
            Destroy(_prizes[index].gameObject);
            _prizes.RemoveAt(index);
        }
        
        public void UnlistenWindow()
        {
            foreach (var c in _close)
                c.Unlisten();
            
            _open.Unlisten();
        }
        public override void Unlisten()
        {
        }

    }
}
