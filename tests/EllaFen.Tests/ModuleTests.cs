using System.Linq;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class ModuleTests {
        private const string CUBE = "{\"id\":2,\"name\":\"EllaFen/RubikCube\",\"x\":160,\"y\":90,\"cubeType\":\"2x2x2\",\"scrambleRotates\":0,\"delayScramble\":0}," +
            "{\"id\":3,\"name\":\"EllaFen/RubikDashSchemeEntity\",\"x\":0,\"y\":0,\"scheme\":\"Main\",\"dashRight\":\"Right\",\"dashRightDirection\":\"Clockwise\"," +
            "\"dashLeft\":\"None\",\"dashUp\":\"None\",\"dashDown\":\"None\",\"dashUpLeft\":\"None\",\"dashUpRight\":\"None\",\"dashDownLeft\":\"None\",\"dashDownRight\":\"None\"}";

        [Fact]
        public void LoadsThroughEverestYamlAndUnloadLeavesNoHook() {
            Play play = new Play(Play.Room("a", CUBE), "room a\nwait 5");
            Assert.Contains("loaded EllaFen from bin/EllaFen.dll", play.Printed);
            Assert.IsType<EllaFenModule>(play.Host.Module);
            Assert.Same(play.Host.Module, EllaFenModule.Instance);

            play.Run("dash Right\nwait 30");
            Assert.Equal(1, play.First<RubikCube>().GetJournalManual.GetCountMoves);

            play.Host.Module.Unload();
            play.Session.RerollSeedOnDeath = true;
            string seed = play.Session.Seed;
            play.Run("dash Right\nwait 30");
            Assert.Equal(1, play.First<RubikCube>().GetJournalManual.GetCountMoves);
            play.Level.Reload();
            Assert.Equal(seed, play.Session.Seed);
        }
    }
}
