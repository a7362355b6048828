// Replacement for the maker's GUI framework (Acme.Gui.Abstractions): the bases of windows and panels.
// A window is a manager (AbstractWindowManager) over a view (AbstractWindowPrefab); WindowsController stacks them.
// A panel view (AbstractPanel) is attached under a parent transform by its IPanel manager.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowManager
    {
        protected AbstractWindowManager(AbstractWindowPrefab view)
        {
            View = view;
        }

        /// Stand-in-only: the window's view, read by the host.
        public AbstractWindowPrefab View { get; }

        public virtual void Attach(Transform parent)
        {
            if (parent != null) View.transform.SetParent(parent, false);
        }

        public virtual void Detach()
        {
            View.gameObject.SetActive(false);
        }

        /// Shows the view; the view calls Listen once it is ready for input.
        public virtual void Show()
        {
            View.Show(Listen);
        }

        public virtual void Hide(Action onComplete)
        {
            View.Hide(onComplete);
        }

        public virtual void Listen()
        {
        }

        public virtual void Unlisten()
        {
            View.Unlisten();
        }
    }

    public abstract class AbstractWindowPrefab : MonoBehaviour
    {
        /// Tapping outside the window (its background) closes it, when ListenClose was called.
        [SerializeField]
        private Button _background;

        public virtual void Show(Action listen)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            if (listen != null) listen();
        }

        public virtual void Hide(Action onComplete)
        {
            gameObject.SetActive(false);
            if (onComplete != null) onComplete();
        }

        public void ListenClose(Action onClose)
        {
            if (_background == null) return;
            _background.onClick.RemoveAllListeners();
            _background.onClick.AddListener(() => onClose());
        }

        public virtual void Unlisten()
        {
            if (_background != null) _background.onClick.RemoveAllListeners();
        }
    }

    public abstract class AbstractPanel : MonoBehaviour
    {
        public void Attach(Transform parent)
        {
            transform.SetParent(parent, false);
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }

        public void Detach()
        {
            gameObject.SetActive(false);
        }

        public virtual void Unlisten()
        {
        }
    }
}
