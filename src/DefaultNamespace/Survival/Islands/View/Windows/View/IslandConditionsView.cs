/*
 * Popup that shows an island's uppercased description, its icon and a list of requirement rows.
 * Rows are cloned from a cell prefab under a parent transform and tracked in a list, so ClearCells
 * can destroy them before the list is rebuilt. Callers such as RequestManager clear first and then
 * call CreateCell once per requirement.
 */
using System.Collections.Generic;
using ModestTree;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class IslandConditionsView : global::Survival.Views.UIView.UIPopupWindow1Button
    {
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Transform _placeForCells;
        [SerializeField] private IslandConditionCell _cellPrefab;

        /// <summary>
        /// Every clone made by CreateCell is recorded here, and ClearCells relies on it, so cells
        /// added to the parent by other means would not be destroyed.
        /// </summary>
        private List<IslandConditionCell> _cells = new List<IslandConditionCell>();
        

        public void SetIcon(string sprite)
        {
            Debug.Log("set sprite " + sprite);
            UISupport.SetSprite(_icon, sprite);
        }

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        public void ClearCells()
        {
            if (!_cells.IsEmpty())
            {
                foreach (var item in _cells)
                {
                    // Destroys the whole row object, not just the component, and the list is then
                    // emptied so a later clear does not touch destroyed objects.
                    Destroy(item.gameObject);
                }
                _cells.Clear();
            }
        }
        
        public void CreateCell(string sprite, string description, int amount)
        {
            Debug.Log("sprite="+sprite);
            Debug.Log("descr="+description);
            Debug.Log("amount="+amount);
            // Passing false for worldPositionStays keeps the prefab's local layout under the
            // container instead of preserving its world position.
            var cell = Instantiate(_cellPrefab, _placeForCells, false);
            UISupport.SetSprite(cell.Image, sprite);
            cell.Description.text = description;
            cell.Amount.text = amount.ToString();
            // Activated explicitly so the row shows even if the prefab template is kept inactive.
            cell.gameObject.SetActive(true);
            _cells.Add(cell);
        }
    }
}
