/*
 * Panel for the exchange window. It shows the required items in a drop-container display, with a
 * header, localized description texts and a take-all button. Set binds a storage and gives each
 * displayed cell a component that describes its item. Listen sets the texts and the button action;
 * RefreshRequired redraws one required cell.
 */
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Panels;
using InteractableDescription.Views;
using ModestTree;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractionObjects.Windows.View
{
    public class UIUnknownContainer : AbstractPanel
    {
        [SerializeField] private Text _header;

        

        [SerializeField] private UIDropContainerDisplay _required;
        

        [SerializeField] private TextLocalization _description;
        [SerializeField] private TextLocalization _descriptionRequired;
        [SerializeField] private TextLocalization _button;
        [SerializeField] private UISimpleButton _onTakeAll;

        [Inject] DiContainer _di;
        [Inject] AdvertiseShow _advertise;

        /// <summary>
        /// The public overload always targets the required-items display.
        /// </summary>
        public void Set(IStorage required)
        {
           
            Set(required, _required);
        }

        void Set(IStorage storage, UIDropContainerDisplay container)
        {
            // Initialize must run first, because the loop then reads container.Cells by the
            // storage's indices.
            container.Initialize(storage);
            for (var i = 0; i < storage.Cells.Length; i++)
            {
                var cell = container.Cells[i];
                var description = cell.gameObject
                    .GetComponent<ItemObjectFindDescription>();
                // The description component is added only once per cell object, so binding a
                // storage again reuses it.
                if (description == null)
                {
                    description = cell.gameObject.AddComponent<ItemObjectFindDescription>();
                    // A component added with AddComponent at runtime does not get Zenject
                    // injection by itself, so it is injected here by hand.
                    _di.Inject(description);
                }
                description.SetItem(storage.Cells[i].Thing);
            }
        }

        

        public override void Unlisten()
        {
            _onTakeAll.Unlisten();
        }

        public void Listen(
            string header,
            string description,
            System.Action onTakeAll, 
            string button="")
        {
            // A non-empty button key switches to the event's own button label and description 4.
            // Otherwise the default is the "Station" collect-all label with the base description.
            var isButton = !button.IsEmpty();
         
            if (isButton)
            {
                _button.Set("Buttons", button);
                _descriptionRequired.Set("Interface", "ContainerOpened.Description4");
            }
            else
            {
                _button.Set("Station", "Chest.CollectAll");
                _descriptionRequired.Set("Interface", "ContainerOpened.Description");
            }
            
            
            _onTakeAll.Listen(onTakeAll);
            _header.text = header;
            // The description argument is used as the localization key, with the "Description"
            // field.
            this._description.Set(description, "Description");
        }
        
        public void RefreshRequired(int number, Cell cell, string name, Color color) 
        {
            _required.Refresh(number, cell, name, color);
        }
    }
}
