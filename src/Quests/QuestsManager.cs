/*
 * Open stores a close callback and builds one text line per started quest from its progress. The
 * quest panels live under the window's panel root only while the window is shown. Closing fires
 * OnBack, then the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Quests.UI;
using Survival.Interfaces;

namespace Quests
{
    /// <summary>
    /// Window with the quests in progress and each visible step's progress, and the quest panels
    /// (the journal). The argument runs when the window closes.
    /// </summary>
    public class QuestsManager : AbstractWindowManager, IOpen<Action>
    {
        private readonly UIQuestsWindow _view;
        private readonly QuestManager _quests;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;
        private readonly List<IQuest> _panels;

        /// <summary>
        /// The empty default lets OnClose run before any Open without a null check.
        /// </summary>
        private Action _onClose = () => { };

        public QuestsManager(UIQuestsWindow view, QuestManager quests, LocalizationManager localization, OnBack onBack,
            List<IQuest> panels)
            : base(view)
        {
            _view = view;
            _quests = quests;
            _localization = localization;
            _onBack = onBack;
            _panels = panels;
        }

        public void Open(Action onClose)
        {
            _onClose = onClose;

            // Each line is the localized quest name, a colon, then each step as its localized name
            // with now/need, such as "Name: Step 2/5, Other 0/1". The lines are joined with new
            // lines.
            var lines = _quests.Started.ToList()
                .Select(entry => _quests.GetQuestProgress(entry.Uid))
                .Select(progress => _localization.Get(progress.Uid, "Name") + ": " + string.Join(", ",
                    progress.Steps.Select(s => string.Format("{0} {1}/{2}", _localization.Get(s.Key, "Name"), s.Now, s.Need))));

            _view.Set(_localization.Get("Quests", "Header"), string.Join("\n", lines));
        }

        public override void Show()
        {
            foreach (var panel in _panels)
            {
                // Panels attach before base.Show, so they are in place when the window appears.
                panel.Attach(_view.PanelsRoot);
            }

            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            // Panels detach only once the base hide has finished, and then the caller's onComplete
            // runs.
            base.Hide(() =>
            {
                foreach (var panel in _panels)
                {
                    panel.Detach();
                }

                onComplete();
            });
        }

        public override void Listen()
        {
            // The view wires this one handler to both its close button and its own close listener.
            _view.Listen(OnClose);
            foreach (var panel in _panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            base.Unlisten();
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
        }

        private void OnClose()
        {
            // OnBack fires before the stored callback, so the back signal's handlers run first.
            _onBack.Fire();
            _onClose();
        }
    }
}
