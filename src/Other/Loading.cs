using LoadLevelManager;

namespace Other
{
    /// <summary>
    /// The loading indicator shown while the game waits (a purchase, an ad), and the scene change
    /// behind it.
    /// </summary>
    public class Loading
    {
        private readonly LevelManager _levelManager;
        private bool _isRunning;

        public Loading(LevelManager levelManager)
        {
            _levelManager = levelManager;
        }

        public void Run()
        {
            _isRunning = true;
        }

        public void Stop()
        {
            _isRunning = false;
        }

        public void LoadScene(string name)
        {
            Run();
            _levelManager.LoadScene(name);
        }
    }
}
