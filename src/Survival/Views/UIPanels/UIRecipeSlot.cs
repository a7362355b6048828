using System;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// One recipe in the crafting list: its icon, a lock while the player's level is too low, a
    /// clock while it is being studied, and the selection frame.
    /// </summary>
    public class UIRecipeSlot : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Button _button;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private GameObject _lock;
        [SerializeField]
        private GameObject _studying;
        [SerializeField]
        private GameObject _selection;
        [SerializeField]
        private Animator _animator;

        public void Listen(Action onClick)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(onClick.Invoke);
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
        }

        public void Set(string icon, bool locked, bool studying)
        {
            _icon.SetSprite(icon);
            _lock.SetActive(locked);
            _studying.SetActive(studying);
        }

        public void ShowSelect(bool select, bool flash)
        {
            _selection.SetActive(select);
            _animator.SetBool("Flash", flash);
        }
    }
}
