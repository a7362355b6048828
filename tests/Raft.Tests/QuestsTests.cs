using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Assets.Scripts.Quests;
using Dialogs.Signals;
using Quests;
using Quests.Enums;
using Quests.Signals;
using Save.Models;
using Statistics.Signals;
using Survival.Signals;
using Survival.Windows.Panels;
using Xunit;

namespace Raft.Tests
{
    public class QuestsTests
    {
        /// <summary>The tutorial's wait between a quest's dialog and its start.</summary>
        private const float Delay = 4.1f;

        private static QuestEntry Started(TestGame game, string uid)
        {
            return game.Resolve<QuestManager>().Started.Find(q => q.Uid == uid);
        }

        private static void Stat(TestGame game, string key, double value)
        {
            game.Resolve<StatisticsAdd>().Fire(key, value);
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
            return Save(game).GetObject<QuestsNewManager.QuestsJson>("QuestsInProgress").Quests.Find(q => q.Uid == uid);
        }

        [Fact]
        public void AQuestWakesCountsItsStatisticIsSavedLoadedAndDone()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Assert.Equal(QuestState.Awake, Started(game, "Quest00").State);
            Stat(game, "item.add.Wood", 1);
            Assert.Contains("_counter: \"1/2\"", game.Game.Screen());

            game.Restart();
            Assert.Contains(Save(game).GetObject<QuestsJson>("Quests.Progress").Quests, q => q.U == "Quest00");
            Stat(game, "item.add.Wood", 1);

            Assert.Null(Started(game, "Quest00"));
            Assert.False(Save(game).Has("Quests.Progress"));
        }

        [Fact]
        public void TheQuestButtonOpensTheJournalWithTheQuestsAndTheirCounters()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Stat(game, "item.add.Wood", 1);
            game.Game.Tap("UINewHudQuestPanel._questButton");

            Assert.Contains("_quests: \"First catch: Catch wood 1/2\"", game.Game.Screen());
            Assert.Equal(1, Journal(game, "Quest00").Conditions.Single().Count);
        }

        [Fact]
        public void TheJournalCountsOnlyTheVisibleConditionsItStores()
        {
            using var game = TestGame.Start();
            Awake(game, "Quest2");
            Stat(game, "craft.item.Hammer", 1);

            var hammer = Journal(game, "Quest2").Conditions.Single();
            Assert.Equal(0, hammer.Count);
            Assert.Equal(1, hammer.Max);
            Assert.Contains("_counter: \"0/1\"", game.Game.Screen());
        }

        [Fact]
        public void TheTutorialStartsItsQuestsAfterTheirDialogAndResumesAfterARestart()
        {
            using var game = TestGame.Start();
            var dialogs = new List<string>();
            game.Resolve<DialogStart>().Listen(dialogs.Add);
            game.Game.Wait(Delay);
            Stat(game, "item.add.Wood", 2);

            Assert.Equal(new[] { "StartQuest.Quest1" }, dialogs);
            Assert.Null(Started(game, "Quest1"));

            game.Restart();
            game.Game.Wait(Delay);
            Assert.NotNull(Started(game, "Quest1"));
        }

        [Fact]
        public void TheTutorialIsDoneWhenItsEndQuestIsDone()
        {
            using var game = TestGame.Start();
            Save(game).SetInt(TutorialManager.AWAIT_INDEX, 7);
            game.Restart();
            game.Game.Wait(Delay);
            var done = false;
            game.Resolve<TutorialDone>().Listen(() => done = true);
            Stat(game, "player.swimDistance", 10);

            Assert.True(done);
            Assert.True(Save(game).GetObject<TutorialJson>("Tutorial.Data").IsTutorialDone);
            Assert.Null(Started(game, "Quest13"));
        }

        [Fact]
        public void AnEventQuestStartsOnceWhenItsStatisticIsReached()
        {
            using var game = TestGame.Start();
            Stat(game, "quest.end.Quest14", 1);
            Assert.NotNull(Started(game, "Event_Bottles"));
            Stat(game, "item.add.QuestBottle", 1);
            Assert.Null(Started(game, "Event_Bottles"));

            game.Restart();
            Stat(game, "quest.end.Quest14", 1);
            Assert.Null(Started(game, "Event_Bottles"));
        }

        [Fact]
        public void AQuestMessageShowsWhenTheQuestWakesAndHidesWhenItIsDone()
        {
            using var game = TestGame.Start();
            game.Game.Wait(Delay);
            Assert.Contains("_text: \"Catch floating wood with the hook.\"", game.Game.Screen());

            Stat(game, "item.add.Wood", 2);
            Assert.DoesNotContain("Catch floating wood", game.Game.Screen());
        }

        [Fact]
        public void TheRegionQuestLineStartsAfterTheTutorialAndGoesOnQuestByQuest()
        {
            using var game = TestGame.Start();
            Save(game).SetInt(TutorialManager.AWAIT_INDEX, 14);
            game.Restart();
            game.Game.Wait(Delay);
            Assert.NotNull(Started(game, "Quest_Swim_3"));

            Stat(game, "3.island.arrived", 1);
            game.Restart();
            game.Game.Wait(Delay);
            Assert.Null(Started(game, "Quest_Swim_3"));
            Assert.NotNull(Started(game, "Quest_Swim_4"));
        }

        [Fact]
        public void HeldInventoryStepsAreLeftOutOfTheTutorialStepsAndFinishTheQuestAtOnce()
        {
            using var game = TestGame.Start();
            var registered = new List<SelectSteps>();
            game.Resolve<InteractableTutorial.Signals.RegisterTutorialStep>().Listen((uid, steps) => registered = steps);
            game.Resolve<Containers.Controllers.StackContainer>().Put(new Things.Models.ThingType("Plastic"), 1);
            game.Resolve<Containers.Controllers.StackContainer>().Put(new Things.Models.ThingType("Wood"), 3);
            Awake(game, "Quest1");

            Assert.Empty(registered);
            Assert.Null(Started(game, "Quest1"));
            Assert.Equal(1, game.Resolve<Statistics.StatisticsManager>().Get("quest.end.Quest1"));
        }

        [Fact]
        public void TheJournalListsEachStepOfAQuestOnce()
        {
            using var game = TestGame.Start();
            Awake(game, "Quest1");
            game.Game.Tap("UINewHudQuestPanel._questButton");

            Assert.Contains("_quests: \"Stock up: Plastic 0/1, Wood 0/3\"", game.Game.Screen());
        }

        [Fact]
        public void AQuestWithoutStepsIsDoneAtOnceAndTheNextTutorialQuestFollowsWithoutTheWait()
        {
            using var game = TestGame.Start();
            Save(game).SetInt(TutorialManager.AWAIT_INDEX, 2);
            game.Restart();
            game.Game.Wait(Delay);
            Assert.Null(Started(game, "Quest2.0"));

            game.Game.Wait(0.2f);
            Assert.NotNull(Started(game, "Quest2"));
        }
    }
}
