/*
 * Every frame Tick pans the map view, feeding joystick pitch into x and yaw into z, relative to
 * the dummy's transform. IsPaused always returns false.
 */
using Zenject;
using Survival.Views;
using Acme.Joys;
using Survival.Map;

namespace Survival.Controllers
{
    public class MapPanController : ITickable
    {
        private readonly JoysPlayer _player;
        private readonly Dummy _dummy;
        private readonly MapPanView _view;

        public bool IsPaused { get{ return false;} }

        public MapPanController(MapPanView view, JoysPlayerSettings playerSettings, Dummy dummy)
        {
            _view = view;
            _player = playerSettings.Joys;

            _dummy = dummy;
        }

        public void Step()
        {
            // Pitch drives the x axis and yaw drives the z axis. The y axis stays zero.
            _view.Move(new UnityEngine.Vector3(_player.Pitch.Value, 0, _player.Yaw.Value), _dummy.transform);
        }

        public void Tick()
        {
            Step();
        }
    }
}
