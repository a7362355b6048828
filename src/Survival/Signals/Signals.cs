using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Controllers;
using Survival.Views.PrimitiveView.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Experience points earned by the player.
    /// </summary>
    public class AddExpirience : Signal<int, AddExpirience> { }

    /// <summary>
    /// Item uid and amount to put into the backpack.
    /// </summary>
    public class AddItem : Signal<string, int, AddItem> { }

    /// <summary>
    /// A group of cells that goes into a container whole or not at all.
    /// </summary>
    public class AddItemGroup : Signal<InventoryObserver.Data, AddItemGroup> { }

    /// <summary>
    /// Uid of a special item (e.g. "Dublon") the player caught.
    /// </summary>
    public class AddSpecialItem : Signal<string, AddSpecialItem> { }

    /// <summary>
    /// Walks the player to a target: target, stop distance, turning time, callback on arrival.
    /// </summary>
    public class AutoMove : Signal<Transform, float, float, Action, AutoMove> { }

    /// <summary>
    /// Elements of every construction on the raft after a change.
    /// </summary>
    public class BuildingsChange : Signal<List<string>, BuildingsChange> { }

    /// <summary>
    /// Builds from a crafted cell instead of the selection: cell, on build, on cancel. A null cell
    /// ends crafting mode.
    /// </summary>
    public class CraftBuilding : Signal<Cell, Action, Action, CraftBuilding> { }

    /// <summary>
    /// Damage source and amount taken by the player.
    /// </summary>
    public class Damage : Signal<string, int, Damage> { }

    /// <summary>
    /// Damage source, amount and the world position it came from.
    /// </summary>
    public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition> { }

    /// <summary>
    /// Message key and kind shown to the player.
    /// </summary>
    public class EventMessage : Signal<string, EventMessageType, EventMessage> { }

    /// <summary>
    /// True hides the belt bar (while swimming).
    /// </summary>
    public class HideBeltBar : Signal<bool, HideBeltBar> { }

    /// <summary>
    /// Seconds the player input stays locked.
    /// </summary>
    public class LockInput : Signal<float, LockInput> { }

    /// <summary>
    /// Turns the player to a point over the given seconds.
    /// </summary>
    public class PlayerLookAt : Signal<Vector3, float, PlayerLookAt> { }

    /// <summary>
    /// Shows what the player got on the screen.
    /// </summary>
    public class ScreenMessage : Signal<ItemAdd, ScreenMessage> { }

    /// <summary>
    /// The screen the HUD switched to.
    /// </summary>
    public class ScreenStateChange : Signal<ScreenState, ScreenStateChange> { }

    /// <summary>
    /// True when the player starts swimming, false when back on the raft.
    /// </summary>
    public class Swimming : Signal<bool, Swimming> { }

    /// <summary>
    /// The tutorial was finished.
    /// </summary>
    public class TutorialDone : Signal<TutorialDone> { }

    /// <summary>
    /// Uid of the tutorial quest that starts.
    /// </summary>
    public class TutorialQuestStart : Signal<string, TutorialQuestStart> { }

    /// <summary>
    /// Name of the tutorial step the player completed (e.g. "Move").
    /// </summary>
    public class TutorialStepDone : Signal<string, TutorialStepDone> { }

    /// <summary>
    /// The item the player ate or drank.
    /// </summary>
    public class Consume : Signal<Item, Consume> { }

    /// <summary>
    /// Localisation key of a text message and the action run when it is closed.
    /// </summary>
    public class ShowTextMessage : Signal<string, Action, ShowTextMessage> { }

    public class HideTextMessage : Signal<HideTextMessage> { }

    /// <summary>
    /// Groups the text message signals.
    /// </summary>
    public class TextMessageSignals
    {
        public readonly ShowTextMessage Show;
        public readonly HideTextMessage Hide;

        public TextMessageSignals(ShowTextMessage show, HideTextMessage hide)
        {
            Show = show;
            Hide = hide;
        }
    }
}
