using UnityEngine;

namespace Survival.Views
{
    /// <summary>
    /// Camera of the sea map: the stick pans a dummy over the map and the camera follows it.
    /// </summary>
    public class MapPanView : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 10f;
        [SerializeField]
        private Vector3 _offset;

        public void Move(Vector3 direction, Transform dummy)
        {
            dummy.position += direction * _speed * Time.deltaTime;
            transform.position = dummy.position + _offset;
        }
    }
}
