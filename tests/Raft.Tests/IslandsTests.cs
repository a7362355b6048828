using System.Linq;
using Survival.GlobalMap;
using Survival.Islands.Data;
using Survival.Signals;
using Xunit;

namespace Raft.Tests
{
    public class IslandsTests
    {
        [Fact]
        public void MapPlacesOpenAtTheStartGrowOnAVisitAndAQuestStartAndAreLoadedAtTheNextStart()
        {
            using var game = TestGame.Start();
            var places = game.Resolve<AvailablePlacesManager>();
            Assert.Equal(new[] { 1 }, places.Places.Anchors.Select(a => a.Index));
            Assert.Equal(new[] { "1:True", "2:False" }, places.Places.Regions.Select(r => r.Index + ":" + r.Open));
            Assert.True(places.IslandIsOpen(new Index(0, 1)) && places.IslandIsOpen(new Index(1, 1)));
            Assert.False(places.IslandIsOpen(new Index(1, 2)));

            places.VisitAnchor(1);
            game.Resolve<TutorialQuestStart>().Fire("Quest8");

            game.Restart();
            places = game.Resolve<AvailablePlacesManager>();
            Assert.Equal(new[] { 1, 2 }, places.Places.Anchors.Select(a => a.Index));
            Assert.True(places.IslandIsOpen(new Index(1, 2)));
        }

        [Fact]
        public void VisitingAnAnchorOpensItsRegionAndItsIslandsAndMovesTheRaftThere()
        {
            using var game = TestGame.Start();
            var places = game.Resolve<AvailablePlacesManager>();
            places.VisitAnchor(1);

            places.VisitAnchor(2);

            Assert.Equal(2, places.Places.Anchor);
            Assert.Equal(new[] { 1, 2, 3 }, places.Places.Anchors.Select(a => a.Index));
            Assert.Contains(2, places.Places.GetOpenRegions());
            Assert.True(places.IslandIsOpen(new Index(1, 2)));
        }
    }
}
