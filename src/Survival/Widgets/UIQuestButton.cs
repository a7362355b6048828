/*
 * Quest shortcut button whose Close and Marked animator flags survive being disabled and enabled
 * again. Each flag change stores the value and snapshots the current animator state and time. On
 * the next frame after a change or after re-enable, Update reapplies the flags and replays that
 * state; otherwise it does nothing.
 */
using Acme.Helpers;
using InteractableDescription.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIQuestButton : UISimpleButton, IPointerDownHandler
    {
        public string Uid { get; private set; }

        [SerializeField] private QuestObjectDescription _description;
        [SerializeField] private Image _iconSprite;
        [SerializeField] private Animator _animator;

        private bool _highlight;
        private float _normTime;
        private int _nameHash;
        private bool _visible;
        private bool _saved;
        private bool _close;
        private bool _marked;

        public void Show(string uid, Sprite icon)
        {
            Uid = uid;
            _description.SetName(Uid);
            _iconSprite.sprite = icon;

            Active();
        }

        public void Hide()
        {
            Deactivate();
        }

        private void Active()
        {
            gameObject.Activate();
            SetClosed(false);
        }

        private void Deactivate()
        {
            gameObject.Deactivate();
            SetClosed(true);
        }

        public void Highlight()
        {
            SetMarked(true);
            _highlight = true;
        }

        public void Shade()
        {
            _highlight = false;
            SetMarked(false);
        }

        private void SetClosed(bool closed)
        {
            _animator.SetBool("Close", closed);
            _close = closed;
            SaveState();
        }

        private void SetMarked(bool marked)
        {
            _animator.SetBool("Marked", marked);
            _marked = marked;
            SaveState();
        }

        /// <summary>
        /// Runs the restore once when a new snapshot exists or the object was disabled since the
        /// last pass, then clears both conditions.
        /// </summary>
        void Update()
        {
            if (_visible && !_saved)
            {
                return;
            }

            _animator.SetBool("Close", _close);
            _animator.SetBool("Marked", _marked);

            // Replays the saved state at its saved normalized time on layer 0, so the animation
            // resumes where it was instead of restarting.
            _animator.Play(_nameHash, 0, _normTime);
            _saved = false;
            _visible = true;
        }

        void OnDisable()
        {
            _visible = false;
        }
        
        private void SaveState()
        {
            _saved = true;
            var state = _animator.GetCurrentAnimatorStateInfo(0);
            _nameHash = state.shortNameHash;
            _normTime = state.normalizedTime;
        }

        /// <summary>
        /// Hides the base handler with new. The base press handling runs first, then pressing
        /// clears the highlight mark.
        /// </summary>
        public new void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            SetMarked(false);
        }
        
        
    }
}
