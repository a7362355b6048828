using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// Interface element a quest step can point at; a tap reports its uid to the listener.
    /// </summary>
    public class InteractableComponent : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private string _uid;

        private Action<string> _onClick = uid => { };

        public string Uid => _uid;

        public void Listen(Action<string> onClick)
        {
            _onClick = onClick;
        }

        public void Unlisten()
        {
            _onClick = uid => { };
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick(_uid);
        }
    }
}
