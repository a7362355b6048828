/*
 * Presents an interaction object with its name, picture, localized description and localized
 * action button, plus a fixed row of icon/text pairs for items. Set decides which rows are visible
 * from the storage's cells. Refresh fills one row with the cell's icon, a "name xQuantity" text
 * and a color chosen by the caller. Listen both fills the header and wires the buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers.Models;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// What an interaction object offers or asks for: its name, picture and description, one row
    /// per item (tinted red when the player lacks it) and the action button.
    /// </summary>
    public class UIDropContainerPanel : AbstractPanel
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Image _picture;
        [SerializeField]
        private TextLocalization _description;
        [SerializeField]
        private UISimpleButton _actionButton;
        [SerializeField]
        private TextLocalization _actionText;
        [SerializeField]
        private UISimpleButton _videoButton;
        /// <summary>
        /// Parallel to _texts: row i is icon i with text i, and Set indexes _texts by the icon
        /// count.
        /// </summary>
        [SerializeField]
        private Image[] _icons;
        [SerializeField]
        private Text[] _texts;

        public void Set(Storage storage)
        {
            for (var i = 0; i < _icons.Length; i++)
            {
                // A row shows only for an existing cell that holds a thing. With 3 cells and 5
                // rows, rows 3 and 4 hide, as does any row whose cell is empty.
                var shown = i < storage.Cells.Length && storage.Cells[i].Thing != null;
                _icons[i].gameObject.SetActive(shown);
                _texts[i].gameObject.SetActive(shown);
            }
        }

        public void Refresh(int index, Cell cell, string name, Color color)
        {
            // Expects a cell that holds a thing; the color comes from the caller.
            _icons[index].SetSprite(cell.Thing.Icon);
            // A name of "Wood" with quantity 3 gives "Wood x3".
            _texts[index].text = $"{name} x{cell.Quantity}";
            _texts[index].color = color;
        }

        public void Listen(string name, Sprite picture, Action onAction, Action onVideo, string button,
            string description)
        {
            _name.text = name;
            _picture.sprite = picture;
            _description.Set("Interface", description);
            _actionText.Set("Buttons", button);
            _actionButton.Listen(onAction);
            // The video button is wired only when a video callback is given; its visibility is set
            // separately through ShowVideoButton.
            if (onVideo != null)
                _videoButton.Listen(onVideo);
        }

        public void ShowVideoButton(bool show)
        {
            _videoButton.gameObject.SetActive(show);
        }

        public override void Unlisten()
        {
            _actionButton.Unlisten();
            _videoButton.Unlisten();
        }
    }
}
