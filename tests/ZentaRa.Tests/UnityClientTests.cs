using System;
using System.Collections.Generic;
using FenroTor;
using FenroTor.Definitions;
using FenroTor.Scenes;
using FenroTor.Sound;
using Xunit;

namespace ZentaRa.Tests
{
    // Rules of the Unity client (006) that hold without a scene: the scene table, the master
    // ranges, the mini modes, the suit conversions and the server's hand states.
    public class UnityClientTests
    {
        // Every scene converts to its build index and name and back and has its sounds listed; an
        // unknown index is None.
        [Fact]
        public void SceneTableRoundTrips()
        {
            foreach (KeyValuePair<SceneBridge, SceneData> s in Scenes.SceneData)
            {
                Assert.Equal(s.Key, Scenes.IndexToScene(Scenes.SceneToIndex(s.Key)));
                Assert.Equal(s.Key, Scenes.SceneNameToEnum(Scenes.SceneEnumToName(s.Key)));
                Assert.NotNull(SoundValues.GetSceneSounds(s.Key));
            }
            Assert.Equal(SceneBridge.None, Scenes.IndexToScene(99));
            Assert.Throws<KeyNotFoundException>(() => Scenes.SceneEnumToName(SceneBridge.None));
        }

        // A band holds the points up to its value; past the last band, the last; the neighbours
        // of the first and last bands are those bands.
        [Fact]
        public void MasterPointsGiveTheirRange()
        {
            Assert.Equal(MasterRange.range0, Tools.Master.MasterPointsToRange((int)MasterRange.range0));
            Assert.Equal(MasterRange.range1, Tools.Master.MasterPointsToRange((int)MasterRange.range0 + 1));
            Assert.Equal(MasterRange.range7, Tools.Master.MasterPointsToRange(int.MaxValue));
            Assert.Equal(MasterRange.range0, Tools.Master.PrevRange(MasterRange.range0));
            Assert.Equal(MasterRange.range2, Tools.Master.PrevRange(MasterRange.range3));
            Assert.Equal(MasterRange.range7, Tools.Master.NextRange(MasterRange.range7));
        }

        [Theory]
        [InlineData(gamesMode.practiseMini, true)]
        [InlineData(gamesMode.practise, false)]
        public void MiniModesUseTheMiniLayout(gamesMode mode, bool mini)
        {
            Assert.Equal(mini, Tools.GameMode.IsMini(mode));
        }

        [Fact]
        public void FollowSuitConvertsToItsSuit()
        {
            foreach (ZentaRa.Model.Suit s in Enum.GetValues(typeof(ZentaRa.Model.Suit)))
                Assert.Equal(s, Tools.Suit.FollowSuitToSuit(Tools.Suit.SuitToFollowSuit(s)));
            Assert.Throws<ArgumentException>(() => Tools.Suit.FollowSuitToSuit(FollowSuit.None));
        }

        // The server's hand states are read by their exact names; another spelling throws.
        [Fact]
        public void ServerHandStatesAreRead()
        {
            Assert.Equal(DealMMStatus.cardPlay, DealMM.getStatusFromString("cardPlay"));
            Assert.Throws<Exception>(() => DealMM.getStatusFromString("Completed"));
        }
    }
}
