/*
 * Checks quests and the tutorial that starts them. It covers waking, statistic counting, saving
 * and loading progress, rewards, the journal window, analytics events, tutorial order across
 * restarts and respawns, event and region quest lines, and HUD highlights. The tests drive quests
 * by firing signals, statistics through Stat and waking through Awake, then run one frame before
 * reading QuestManager.Started, the saved data or the screen dump. TutorialAt writes a tutorial
 * index into the save before Restart, so the restarted game begins at that step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Assets.Scripts.Quests;
using Containers.Controllers;
using Dialogs.Signals;
using InteractableTutorial.Signals;
using Quests;
using Quests.Enums;
using Quests.Signals;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Raft.Tests
{
    public class QuestsTests
    {
        /// <summary>The tutorial's wait between a quest's dialog and its start.</summary>
        private const float Delay = 4.1f;

        /// <summary>
        /// Private instance fields, read by Lit through reflection.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

        private static QuestEntry Started(TestGame game, string uid)
        {
            // Null when no started quest has the uid. The tests use this to check that a quest is
            // done or has not started.
            return game.Resolve<QuestManager>().Started.Find(q => q.Uid == uid);
        }

        private static void Stat(TestGame game, string key, double value)
        {
            game.Resolve<StatisticsAdd>().Fire(key, value);
            // The frame lets the game handle the statistic before the next check.
            game.Game.Frame();
        }

        private static void Awake(TestGame game, string uid)
        {
            game.Resolve<QuestSignals>().Awake.Fire(uid);
            game.Game.Frame();
        }

        private static IDataService Save(TestGame game)
        {
            return game.Resolve<IDataService>();
        }

        private static QuestsNewManager.QuestJson Journal(TestGame game, string uid)
        {
            // Reads the journal from the saved "QuestsInProgress" object. Null when the quest is
            // not in it.
            return Save(game).GetObject<QuestsNewManager.QuestsJson>("QuestsInProgress").Quests.Find(q => q.Uid == uid);
        }

        /// <summary>Restarts the game at this index of the tutorial and lets its quest wake.</summary>
        private static void TutorialAt(TestGame game, int index)
        {
            // Written before Restart so the restarted game loads at this tutorial index.
            Save(game).SetInt(TutorialManager.AWAIT_INDEX, index);
            game.Restart();
            game.Game.Wait(Delay);
        }

        [Fact]
        public void AQuestWakesCountsItsStatisticIsSavedLoadedAndDoneWithExperienceAndSplash()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            // After the delay Quest00 is awake, and one swim unit shows as 1/3.
            Assert.Equal(QuestState.Awake, Started(game, "Quest00").State);
            Stat(game, "player.swimDistance", 1);
            Assert.Contains("_counter: \"1/3\"", game.Game.Screen());

            // Progress survives Restart under "Quests.Progress", so two more units finish the
            // quest: 1 + 2 = 3 of 3.
            game.Restart();
            Assert.Contains(Save(game).GetObject<QuestsJson>("Quests.Progress").Quests, q => q.U == "Quest00");
            Stat(game, "player.swimDistance", 2);

            Assert.Null(Started(game, "Quest00"));
            // Once the quest is done the key is removed, 10 experience is given and the done
            // splash shows.
            Assert.False(Save(game).Has("Quests.Progress"));
            Assert.Equal(10, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
            Assert.Matches("_itemAdd: .*\"Quest done\"", game.Game.Screen());
        }

        [Fact]
        public void TheQuestButtonOpensTheJournalAndADoneQuestsRewardGoesToTheInventory()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Stat(game, "player.swimDistance", 1);
            game.Game.Tap("UINewHudQuestPanel._questButton");

            Assert.Contains("_quests: \"First swim: Swim 1/3\"", game.Game.Screen());
            Assert.Matches("_cells\\[0\\]: .*\"1/3\"", game.Game.Screen());

            Stat(game, "player.swimDistance", 2);
            // The reward is 5 Wood and 2 Plastic, and the done quest leaves the journal.
            Assert.Equal(5, game.Resolve<StackContainer>().Count("Wood"));
            Assert.Equal(2, game.Resolve<StackContainer>().Count("Plastic"));
            Assert.Null(Journal(game, "Quest00"));
        }

        [Fact]
        public void ARewardThatDoesNotFitIsNotGivenAndStaysInTheJournal()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            // Adds 240 Rope before Quest00 finishes, after which its reward is expected to find no
            // room.
            game.Resolve<AddItem>().Fire("Rope", 240);

            Stat(game, "player.swimDistance", 3);

            Assert.Equal(0, game.Resolve<StackContainer>().Count("Wood"));
            Assert.Equal(0, game.Resolve<PlayerManager>().GetPlayerJson().CurrentExpirience);
            // No Wood and no experience are given, and the journal keeps the quest as Done.
            Assert.Equal(QuestsNewManager.State.Done, Journal(game, "Quest00").State);
        }

        [Fact]
        public void TheJournalCountsOnlyTheVisibleConditionsItStores()
        {
            using var game = TestGame.Start();
            Awake(game, "Quest2");
            // With no Hammer held, the craft statistic leaves the count at 0 of 1, and only that
            // one condition is stored.
            Stat(game, "craft.item.Hammer", 1);

            var hammer = Journal(game, "Quest2").Conditions.Single();
            Assert.Equal(0, hammer.Count);
            Assert.Equal(1, hammer.Max);
            Assert.Contains("_counter: \"0/1\"", game.Game.Screen());
        }

        [Fact]
        public void TheJournalListsEachStepOfAQuestOnceWithTheCountsHeld()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 2);
            Awake(game, "Quest1");
            game.Game.Tap("UINewHudQuestPanel._questButton");

            // Each step appears once with its counts, and the 2 Wood already held count toward the
            // 3 needed.
            Assert.Contains("_quests: \"Stock up: Plastic 0/1, Wood 2/3\"", game.Game.Screen());
        }

        [Fact]
        public void AQuestWithAHiddenStepOpenOffersNoTakeButtonAndPaysWhenItIsDone()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType("Hammer"), 1);
            Awake(game, "Quest2");
            Stat(game, "player.swimDistance", 1);
            game.Game.Tap("UINewHudQuestPanel._questButton");
            // Multiline lets $ match the end of the cell's line, so nothing, such as a take
            // button, may follow "1/1".
            Assert.Matches(new Regex("_cells\\[0\\]: <quest> \"1/1\"$", RegexOptions.Multiline), game.Game.Screen());

            game.Game.Tap("UIQuestsWindow._closeButton");
            // The window is closed before the craft statistic. Crafting then finishes the quest,
            // which pays 2 Plastic.
            Stat(game, "craft.item.Hammer", 1);

            Assert.Equal(2, game.Resolve<StackContainer>().Count("Plastic"));
            Assert.Null(Journal(game, "Quest2"));
        }

        [Fact]
        public void AHammerCraftedBeforeItsQuestFinishesTheQuestOnceItWakes()
        {
            using var game = TestGame.Start();
            game.Resolve<StackContainer>().Put(new ThingType("Hammer"), 1);
            // The Hammer is held and crafted before Quest2 wakes, so waking alone finishes the
            // quest.
            Stat(game, "craft.item.Hammer", 1);

            Awake(game, "Quest2");

            Assert.Equal(2, game.Resolve<StackContainer>().Count("Plastic"));
            Assert.Null(Journal(game, "Quest2"));
        }

        [Fact]
        public void QuestEventsCarryTheQuestsShortEnglishName()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            // Three swim units finish Quest00 with a single statistic.
            Stat(game, "player.swimDistance", 3);

            Assert.Equal(new[] { "first_swim.start", "first_swimSub1.finish", "first_swim.finish" }, QuestEvents(game));
        }

        [Fact]
        public void HeldInventoryStepsAreLeftOutOfTheTutorialStepsAndFinishTheQuestAtOnce()
        {
            using var game = TestGame.Start();
            var registered = new List<SelectSteps>();
            // The listener replaces the empty list with whatever steps are sent, so an empty list
            // afterwards means no steps were registered.
            game.Resolve<RegisterTutorialStep>().Listen((uid, steps) => registered = steps);
            game.Resolve<StackContainer>().Put(new ThingType("Plastic"), 1);
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 3);
            // With 1 Plastic and 3 Wood already held, Quest1 ends as it wakes, and its end
            // statistic reads 1.
            Awake(game, "Quest1");

            Assert.Empty(registered);
            Assert.Null(Started(game, "Quest1"));
            Assert.Equal(1, game.Resolve<StatisticsManager>().Get("quest.end.Quest1"));
        }

        [Fact]
        public void TheTutorialStartsItsQuestsAfterTheirDialogAndResumesAfterARestart()
        {
            using var game = TestGame.Start();
            var dialogs = new List<string>();
            game.Resolve<DialogStart>().Listen(dialogs.Add);
            game.Game.Wait(Delay);
            Stat(game, "player.swimDistance", 3);

            // Finishing Quest00 starts only the dialog for Quest1, while Quest1 itself waits for
            // the delay.
            Assert.Equal(new[] { "StartQuest.Quest1" }, dialogs);
            Assert.Null(Started(game, "Quest1"));

            // After Restart and one delay Quest1 is recorded as ended. After a second delay Quest2
            // has started.
            game.Restart();
            game.Game.Wait(Delay);
            Assert.Equal(1, game.Resolve<StatisticsManager>().Get("quest.end.Quest1"));
            game.Game.Wait(Delay);
            Assert.NotNull(Started(game, "Quest2"));
        }

        [Fact]
        public void AFreeRespawnRestartsTheTutorialAtTheIndexTheRespawnWindowWrites()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Stat(game, "player.swimDistance", 3);
            // Loading GameOver leads through the statistics window to the respawn window. Respawn
            // button 0 then restarts the tutorial, and Quest00 is started again after 1 + Delay
            // seconds.
            game.Resolve<LoadLevelManager.LevelManager>().LoadScene("GameOver");
            game.Game.Frame();
            game.Game.Tap("StatisticsWindowView._next");
            game.Game.Wait(1);

            game.Game.Tap("RespawnWindowView._respawnButtons[0]");
            game.Game.Wait(1 + Delay);

            Assert.NotNull(Started(game, "Quest00"));
        }

        [Fact]
        public void AQuestWithoutStepsIsDoneAtOnceAndTheNextTutorialQuestFollowsWithoutTheWait()
        {
            using var game = TestGame.Start();
            TutorialAt(game, 2);
            // At index 2, Quest2.0 is already done after the delay, and Quest2 starts 0.2 seconds
            // later instead of after a full Delay.
            Assert.Null(Started(game, "Quest2.0"));

            game.Game.Wait(0.2f);
            Assert.NotNull(Started(game, "Quest2"));
        }

        [Fact]
        public void ARestartAfterATutorialQuestDoneOnWakingResumesTheNextOne()
        {
            using var game = TestGame.Start();
            Save(game).SetInt(TutorialManager.AWAIT_INDEX, 1);
            game.Restart();
            game.Resolve<StackContainer>().Put(new ThingType("Plastic"), 1);
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 3);
            game.Game.Wait(Delay); // Quest1 wakes and is done at once

            // After Restart the tutorial is not done and sits at index 2, past Quest1.
            game.Restart();

            Assert.False(game.Resolve<TutorialManager>().TutorDone());
            Assert.Equal(2, game.Resolve<TutorialManager>().CurrentTutorial());
        }

        [Fact]
        public void TheTutorialIsDoneWhenItsEndQuestIsDone()
        {
            using var game = TestGame.Start();
            TutorialAt(game, 7);
            var done = false;
            game.Resolve<TutorialDone>().Listen(() => done = true);
            // At index 7, 10 swim units complete the end quest, which fires TutorialDone and saves
            // IsTutorialDone under "Tutorial.Data".
            Stat(game, "player.swimDistance", 10);

            Assert.True(done);
            Assert.True(Save(game).GetObject<TutorialJson>("Tutorial.Data").IsTutorialDone);
            Assert.Null(Started(game, "Quest13"));
        }

        [Fact]
        public void AnEventQuestStartsOnceWhenItsStatisticIsReached()
        {
            using var game = TestGame.Start();
            // Reaching quest.end.Quest14 starts Event_Swim. Once it is done and the game restarts,
            // reaching the statistic again does not start it.
            Stat(game, "quest.end.Quest14", 1);
            Assert.NotNull(Started(game, "Event_Swim"));
            Stat(game, "player.swimDistance", 3);
            Assert.Null(Started(game, "Event_Swim"));

            game.Restart();
            Stat(game, "quest.end.Quest14", 1);
            Assert.Null(Started(game, "Event_Swim"));
        }

        [Fact]
        public void AQuestMessageShowsWhenTheQuestWakesAndHidesWhenItIsDone()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Assert.Contains("_text: \"Jump into the water and swim.\"", game.Game.Screen());

            Stat(game, "player.swimDistance", 3);
            Assert.DoesNotContain("Jump into the water", game.Game.Screen());
        }

        [Fact]
        public void TheRegionQuestLineStartsAfterTheTutorialAndGoesOnQuestByQuest()
        {
            using var game = TestGame.Start();
            // At index 14 the region line begins with Quest_Swim_3 and its analytics event.
            TutorialAt(game, 14);
            Assert.NotNull(Started(game, "Quest_Swim_3"));
            Assert.Contains("third_region.start", QuestEvents(game));

            // Arriving at island 1.3 finishes Quest_Swim_3. After Restart the next quest starts,
            // sending its own event name.
            Stat(game, "1.3.island.arrived", 1);
            game.Restart();
            game.Game.Wait(Delay);
            Assert.Null(Started(game, "Quest_Swim_3"));
            Assert.NotNull(Started(game, "Quest_Swim_4"));
            Assert.Contains("fourth_region.start", QuestEvents(game)); // each with its own name
        }

        [Fact]
        public void AFinishedQuestNotYetDoneIsFinishedOnceWhateverChangesAfter()
        {
            using var game = TestGame.Start();
            foreach (var uid in new[] { "Quest1", "Quest2", "Quest5", "Quest00" })
            {
                Awake(game, uid);
            }

            Stat(game, "player.swimDistance", 3); // the fourth quest, which the HUD does not track yet
            // A later backpack change and frame must not finish Quest00 a second time, so its end
            // statistic stays 1.
            game.Resolve<StackContainer>().Put(new ThingType("Wood"), 1);
            game.Game.Frame();

            Assert.Equal(1, game.Resolve<StatisticsManager>().Get("quest.end.Quest00"));
        }

        [Fact]
        public void AQuestSavedTwiceIsKeptOnceWithTheOtherQuestsWhenTheJournalOpens()
        {
            using var game = TestGame.Start();
            Awake(game, "Quest2");
            Awake(game, "Quest5");
            var started = game.Resolve<QuestManager>().Started;
            // On unload the saved progress is overwritten with the started quests plus a copy of
            // the first, so the next load sees Quest2 twice.
            game.Resolve<LoadLevelManager.Signals.UnloadLevel>().Listen(() =>
                Save(game).SetObject("Quests.Progress", new QuestsJson(started.Append(started[0]).ToList())));

            game.Restart();
            game.Game.Wait(Delay); // Quest00 wakes and opens the journal

            // The copy is dropped and the order is kept, with Quest00 added after the loaded
            // quests.
            Assert.Equal(new[] { "Quest2", "Quest5", "Quest00" }, game.Resolve<QuestManager>().Started.Select(q => q.Uid));
            Assert.Contains("First swim: Swim 0/3", game.Game.Screen());
        }

        [Fact]
        public void ATutorialQuestStartedAgainBeforeItWakesDoesNotWakeInTheUnloadedGame()
        {
            using var game = TestGame.Start();
            game.Game.Wait(1);
            // Marks step "Look" done a second into the game and then leaves for GameOver. After
            // the delay nothing may be saved under "Quests.Progress".
            game.Resolve<TutorialStepDone>().Fire("Look");
            game.Resolve<LoadLevelManager.LevelManager>().LoadScene("GameOver");
            game.Game.Wait(Delay);

            Assert.False(Save(game).Has("Quests.Progress"));
        }

        [Theory]
        [InlineData(3, "_craftingButton")]
        [InlineData(7, "_mapButton")]
        public void TheCurrentQuestStepLightsItsHudButton(int tutorial, string button)
        {
            using var game = TestGame.Start();
            // Not lit at the start. At index 3 the crafting button lights, and at index 7 the map
            // button.
            Assert.False(Lit(game, button));

            TutorialAt(game, tutorial);

            Assert.True(Lit(game, button));
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(7, true)]
        public void OnAnIslandTheHomeButtonShowsOnceTheTutorialReachesQuest13(int tutorial, bool home)
        {
            using var game = TestGame.Start();
            TutorialAt(game, tutorial);
            // Moves the player 400 units out along x. At index 7 the home button shows there, and
            // at index 0 it does not.
            game.Resolve<MovementController>().SetPosition(new Vector3(400, 0, 0));
            game.Game.Frame();

            Assert.Equal(home, game.Game.Screen().Contains("_homeButton"));
        }

        /// <summary>The quest events sent so far, by the key they carry.</summary>
        private static IEnumerable<string> QuestEvents(TestGame game)
        {
            // Single requires each event of that name to carry exactly one parameter, and that
            // parameter's key is what is returned.
            return game.Resolve<AnalyticsManager>().Events.Where(e => e.Name == "game.quest.steps").Select(e => e.Parameters.Keys.Single());
        }

        /// <summary>Whether the highlight of a HUD button shows.</summary>
        private static bool Lit(TestGame game, string button)
        {
            var view = game.Resolve<UIHudControlsPanel>();
            // Reads the private field named by button from the HUD panel, then that object's
            // private _selection. GetField returns null for a wrong name, so the call after it
            // throws.
            var selector = view.GetType().GetField(button, Hidden).GetValue(view);
            var selection = (GameObject)selector.GetType().GetField("_selection", Hidden).GetValue(selector);
            // activeInHierarchy is false when the highlight or any of its parents is inactive.
            return selection.activeInHierarchy;
        }
    }
}
