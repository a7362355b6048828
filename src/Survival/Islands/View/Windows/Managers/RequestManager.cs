/*
 * Popup listing what an island requires before it can be reached. Open stores the island model and
 * its requirement set and fills in the description and icon. Show then clears old rows and creates
 * one cell per requirement, holding the item icon, the localized name and the required count. Both
 * popup buttons just fire OnBack.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.Survival.Islands;
using static DefaultNamespace.Survival.Islands.IslandCheckConditions;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using Survival.Islands.Data;
using Things.Models;

namespace Survival.Islands.View.Windows.Managers
{
    public class RequestManager : AbstractWindowManager, IOpen<DataForRequirementWindow>, IPopUp
    {
        private readonly IslandConditionsView _view;
        private readonly OnBack _onBack;
        private readonly Acme.Localization.Controllers.LocalizationManager _localizationManager;
        private readonly IslandPrefabs _islands;
        private readonly Items _items;
        
        private IslandRequiredModel _requirements;
        private IslandModel _model;

        public RequestManager(IslandConditionsView view,
                              OnBack onBack,
                              Acme.Localization.Controllers.LocalizationManager localizationManager,
                              IslandPrefabs islands,
                              Items items)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _islands = islands;
            _items = items;
        }

        public override void Listen()
        {
            // Both the close button and the single button route to OnClose, so the popup has no
            // confirm action.
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public override void Show()
        {
            base.Show();
            // Cells are rebuilt on every Show, so rows from a previous island never pile up. Open
            // must have run first, since the rows are read from _requirements.
            _view.ClearCells();
            CreateRequestCells();
        }

        public void Open(DataForRequirementWindow value)
        {
            _requirements = value.Requirements;
            _model = value.Model;
            _view.SetTextDescription(_localizationManager.Get("Islands",
                _model.GetDescription()));
            _view.SetIcon(_islands.GetPicture(_model.IslandType));
        }

        private void CreateRequestCells()
        {
            foreach (var requirement in _requirements.Requirements)
            {
                // Each requirement uid must match an item in the Items list, because the icon is
                // read straight from the Find result. The name comes from the table named by the
                // uid with key "Name", e.g. a requirement {Uid "Rope", Count 3} shows Rope's icon,
                // its localized name and "3".
                _view.CreateCell(_items.List.Find(i => requirement.Uid == i.Uid.Uid)
                        .Icon,
                    _localizationManager.Get(requirement.Uid, "Name"),
                    requirement.Count);
            }
        }
    }
}
