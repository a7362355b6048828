/*
 * Forwards a belt storage, its cell-click callback, refreshes and visibility to a drag container
 * display, and drives a flash animation by cell index.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.Panels
{
    /// <summary>
    /// HUD belt: the quick-use cells; a cell flashes when a crafted item lands in it.
    /// </summary>
    public class UIHudBeltPanel : AbstractPanel
    {
        [SerializeField]
        private UIDragContainerDisplay _belt;
        [SerializeField]
        private Animator _animator;

        public void SetBelt(IStorage belt)
        {
            _belt.Initialize(belt);
        }

        public void Listen(Action<int, IStorage> onCell)
        {
            // Only cell clicks are wired; the other two arguments are passed as null.
            _belt.Listen(onCell, null, null);
        }

        public override void Unlisten()
        {
            _belt.Unlisten();
        }

        public void Refresh()
        {
            _belt.Refresh();
        }

        public void Show(bool show)
        {
            _belt.gameObject.SetActive(show);
        }

        public void Flash(int index)
        {
            // The index is written to the animator's Flash integer; what each value plays depends
            // on the animator controller.
            _animator.SetInteger("Flash", index);
        }
    }
}
