using Survival.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.GameOver
{
    /// <summary>
    /// Counter of the player's dublons that appears once the respawn window is open.
    /// </summary>
    public class UIDublonView : MonoBehaviour
    {
        [SerializeField]
        private Text _count;

        [Inject]
        private PlayerManager _playerManager;

        public void Show()
        {
            _count.text = _playerManager.GetPlayerJson().Dublon.ToString();
            gameObject.SetActive(true);
        }
    }
}
