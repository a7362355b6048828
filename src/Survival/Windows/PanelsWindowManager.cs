/*
 * Base for windows built from panels that the subclass supplies through Panels. Show attaches each
 * panel to the view's PanelsRoot before the base show runs. Listen wires the close button and each
 * panel, and Unlisten reverses that. Hide detaches the panels only in the base hide's completion
 * callback.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// A window that shows panels inside it: they are attached when it shows, listened with it and
    /// detached when it hides; its close button goes back.
    /// </summary>
    public abstract class PanelsWindowManager : AbstractWindowManager
    {
        private readonly UIPanelsWindow _view;
        private readonly OnBack _onBack;

        protected PanelsWindowManager(UIPanelsWindow view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        /// <summary>
        /// Read on every Show, Hide, Listen and Unlisten, so the set it returns must stay the same
        /// between attaching and detaching.
        /// </summary>
        protected abstract IEnumerable<IPanel> Panels { get; }

        public override void Show()
        {
            foreach (var panel in Panels)
            {
                panel.Attach(_view.PanelsRoot);
            }

            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            // Panels stay attached until the base hide reports completion; only then are they
            // detached and the caller's onComplete run.
            base.Hide(() =>
            {
                foreach (var panel in Panels)
                {
                    panel.Detach();
                }

                onComplete();
            });
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
            foreach (var panel in Panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            base.Unlisten();
            foreach (var panel in Panels)
            {
                panel.Unlisten();
            }
        }

        protected virtual void OnClose()
        {
            _onBack.Fire();
        }
    }
}
