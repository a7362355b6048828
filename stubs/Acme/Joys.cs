// Replacement for the maker's joysticks (Acme.Joys, Acme.Interfaces): the player's input axes that the on-screen
// joysticks write (move: Straight/Sideways, look: Yaw/Pitch, each -1..1) and the game reads every frame.
namespace Acme.Joys
{
    public class JoysAxis
    {
        public float Value { get; set; }
    }

    public class JoysPlayer
    {
        public JoysAxis Straight { get; } = new JoysAxis();

        public JoysAxis Sideways { get; } = new JoysAxis();

        public JoysAxis Yaw { get; } = new JoysAxis();

        public JoysAxis Pitch { get; } = new JoysAxis();

        public float Sensitivity { get; set; } = 1f;
    }

    public class JoysPlayerSettings
    {
        public JoysPlayer Joys { get; } = new JoysPlayer();
    }
}

namespace Acme.Interfaces
{
    /// An on-screen joystick component.
    public interface IJoypad
    {
        void Unlisten();
    }
}
