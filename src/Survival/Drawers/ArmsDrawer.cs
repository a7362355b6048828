using UnityEngine;

namespace Survival.Drawers
{
    /// <summary>
    /// Shows the player's arms: the thing held in the hand (Current) or the arms rowing the boat.
    /// </summary>
    public class ArmsDrawer : MonoBehaviour
    {
        [SerializeField] private GameObject _boatArms;

        public GameObject Current { get; set; }

        public void ShowBoatArms(bool show)
        {
            _boatArms.SetActive(show);
            if (Current != null)
            {
                Current.SetActive(!show);
            }
        }
    }
}
