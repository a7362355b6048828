using System;
using Save.Models;
using Survival.Controllers;

namespace Survival.Windows
{
    /// <summary>
    /// Lights the red mark on the craft button once a started recipe study has run out.
    /// </summary>
    public class RedMarkManager
    {
        private readonly PlayerManager _playerManager;
        private bool _studying;

        public RedMarkManager(PlayerManager playerManager, RecipeStudyInProgress studyInProgress)
        {
            _playerManager = playerManager;
            studyInProgress.Listen(study => _studying = study);
        }

        public bool IsRedMarkerVisible()
        {
            var player = _playerManager.GetPlayerJson();
            return _studying && player != null && player.RecipeTimers != null &&
                   player.RecipeTimers.TrueForAll(t => t == long.MaxValue || t <= DateTime.Now.Ticks);
        }
    }
}
