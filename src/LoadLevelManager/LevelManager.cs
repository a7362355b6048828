using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    /// <summary>
    /// Leaves the current scene for another; the scene's unload fires UnloadLevel.
    /// </summary>
    public class LevelManager
    {
        public void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }
    }
}
