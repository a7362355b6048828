using Construct.Controllers;
using Survival.Signals;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Ghost of the construction the player is about to place: it snaps to the raft grid, turns
    /// away from the player in quarter turns and tells whether the spot is free; Accept builds it
    /// there.
    /// </summary>
    public class BuilderPreviewManager
    {
        private const string ICON_BUILD = "function_icon_build";
        private const string ICON_CANCEL = "function_icon_cancel";

        private readonly Builder _builder;
        private readonly Building _building;
        private readonly Coordinates _coordinates;

        private Construct.Construction _construction;
        private Vector3 _position;
        private Quaternion _rotation;
        private bool _valid;

        public BuilderPreviewManager(Builder builder, Building building, Coordinates coordinates)
        {
            _builder = builder;
            _building = building;
            _coordinates = coordinates;
            View = new GameObject("BuilderPreview");
            View.SetActive(false);
        }

        public GameObject View { get; }

        public void Show(Vector3 viewer, Vector3 point, Construct.Construction construction, out string icon, out bool isCheck)
        {
            _construction = construction;
            _position = _coordinates.ToPosition(point);
            var direction = _position - viewer;
            var angle = Mathf.Round(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg / 90f) * 90f;
            _rotation = Quaternion.Euler(0, angle, 0);
            _valid = construction != null && _building.IsEmpty(_position, construction.Placement);

            View.transform.position = _position;
            View.transform.rotation = _rotation;
            View.SetActive(true);

            icon = _valid ? ICON_BUILD : ICON_CANCEL;
            isCheck = _valid;
        }

        public void Hide()
        {
            View.SetActive(false);
        }

        /// <summary>
        /// Builds the shown construction when its spot is free; the preview hides either way.
        /// </summary>
        public bool Accept()
        {
            var shown = View.activeSelf && _valid && _construction != null;
            Hide();
            if (!shown)
                return false;
            return _builder.Create(_construction, _construction.Placement, _position, _rotation) != null;
        }
    }
}
