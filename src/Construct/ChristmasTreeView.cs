using UnityEngine;

namespace Construct
{
    /// <summary>
    /// Christmas tree station: each filled input slot hangs its decoration on the tree.
    /// </summary>
    public class ChristmasTreeView : MonoBehaviour
    {
        [SerializeField] private GameObject[] _decorations;

        public void Show(int index)
        {
            _decorations[index].SetActive(true);
        }
    }
}
