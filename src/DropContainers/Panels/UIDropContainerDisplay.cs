/*
 * Keeps one Text per storage cell, creating missing ones under this object and hiding the extras.
 * Refresh later rewrites one of them by index.
 */
using System.Collections.Generic;
using Containers;
using Containers.Models;
using UnityEngine;
using UnityEngine.UI;

namespace DropContainers.Panels
{
    /// <summary>
    /// Shows a storage's cells as texts, one per cell, made as needed; Refresh writes one cell's
    /// name and amount in a colour.
    /// </summary>
    public class UIDropContainerDisplay : MonoBehaviour
    {
        public List<Text> Cells = new List<Text>();

        public void Initialize(IStorage storage)
        {
            // Texts are only ever added. A storage smaller than an earlier one hides the surplus
            // rather than destroying it.
            while (Cells.Count < storage.Cells.Length)
            {
                var cell = new GameObject("Cell" + Cells.Count);
                cell.transform.SetParent(transform, false);
                Cells.Add(cell.AddComponent<Text>());
            }

            for (var i = 0; i < Cells.Count; i++)
            {
                var shown = i < storage.Cells.Length;
                Cells[i].gameObject.SetActive(shown);
                if (shown)
                {
                    var cell = storage.Cells[i];
                    // A cell with no thing shows empty text. Any other cell shows its uid, then "
                    // x", then its quantity.
                    Cells[i].text = cell.Thing == null ? string.Empty : cell.Thing.Uid.Uid + " x" + cell.Quantity;
                }
            }
        }

        public void Refresh(int number, Cell cell, string name, Color color)
        {
            // The number must be below Cells.Count. The name shown is the one the caller passes,
            // not the cell's uid.
            Cells[number].text = name + " x" + cell.Quantity;
            Cells[number].color = color;
        }
    }
}
