/*
 * Tracks the player entering and leaving a ladder trigger volume and tells the player's Movement
 * component, passing this ladder's game object. The last Movement seen is kept so that destroying
 * the ladder can still release the player.
 */
using UnityEngine;
using Survival.Views;

namespace Survival.Controllers
{    
    public class LadderController : MonoBehaviour
    {
        private Movement _player;


        void OnTriggerEnter(Collider other)
        {
            // Only colliders tagged "Player" count, and they are expected to carry a Movement
            // component.
            if (!other.CompareTag("Player")) return;
            
            _player = other.GetComponent<Survival.Views.Movement>();
            _player.EnterLadder(gameObject);
        }

        void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            
            _player = other.GetComponent<Survival.Views.Movement>();
            _player.ExitLadder(gameObject);
        }

        void OnDestroy()
        {
            //если от игрока не вышли, но объект лестницы удалили..
            if (_player) _player.ExitLadder(gameObject);
        }
    }
}
