/*
 * Checks when the mod's hooks on Player, Level and Strawberry exist. A fresh load has none, even
 * after a golden berry is grabbed in a room without a cube. Entering a room with a cube installs
 * exactly one of each, and Unload removes them all. After that, dashes no longer turn the cube,
 * and golden pickups and deaths no longer touch the seed.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class ModuleTests {
        /// <summary>
        /// A 2x2x2 cube with no scramble, plus a dash scheme in which only a right dash does
        /// anything: it turns the Right face clockwise.
        /// </summary>
        private const string CUBE = "{\"id\":2,\"name\":\"EllaFen/RubikCube\",\"x\":160,\"y\":90,\"cubeType\":\"2x2x2\",\"scrambleRotates\":0,\"delayScramble\":0}," +
            "{\"id\":3,\"name\":\"EllaFen/RubikDashSchemeEntity\",\"x\":0,\"y\":0,\"scheme\":\"Main\",\"dashRight\":\"Right\",\"dashRightDirection\":\"Clockwise\"," +
            "\"dashLeft\":\"None\",\"dashUp\":\"None\",\"dashDown\":\"None\",\"dashUpLeft\":\"None\",\"dashUpRight\":\"None\",\"dashDownLeft\":\"None\",\"dashDownRight\":\"None\"}";
        private const string GOLDEN = "{\"id\":9,\"name\":\"goldenBerry\",\"x\":100,\"y\":100}";

        //how many hooks the mod has set on DashBegin, LoadLevel and Strawberry.OnPlayer
        private static int[] Hooks() => new[] { typeof(On.Celeste.Player), typeof(On.Celeste.Level), typeof(On.Celeste.Strawberry) }
            .Select(t => ((IList)t.GetField("hooks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count).ToArray();

        [Fact]
        public void HooksLiveFromTheFirstCubeUntilUnload() {
            // Room b sits at x 400, to the right of the 320-wide room a, and holds the cube and a
            // second golden berry whose id is changed to 10 so the two berries differ.
            Play play = new Play(Play.Room("a", GOLDEN) + "," + Play.Room("b", CUBE + "," + GOLDEN.Replace("\"id\":9", "\"id\":10"), 400), "name Ella\nroom a\nwait 1");
            Assert.Contains("loaded EllaFen from bin/EllaFen.dll", play.Printed);
            Assert.Same(play.Host.Module, EllaFenModule.Instance);
            // The module is loaded but no cube has been seen yet, so nothing is hooked.
            Assert.Equal(new[] { 0, 0, 0 }, Hooks());
            play.Run("at 100 105\nwait 2");
            Assert.True(play.Level.Session.GrabbedGolden);
            // Without the Strawberry hook, grabbing the golden here does not hide the seed.
            Assert.False(play.Session.HideSeed);

            play.Run("room b\nwait 5");
            Assert.Equal(new[] { 1, 1, 1 }, Hooks());
            play.Run("dash Right\nwait 30");
            // One right dash under the scheme is one counted move.
            Assert.Equal(1, play.First<RubikCube>().GetJournalManual.GetCountMoves);

            play.Host.Module.Unload();
            Assert.Equal(new[] { 0, 0, 0 }, Hooks());
            // Reroll on death is switched on, so only the missing hooks can keep the seed
            // unchanged below.
            play.Session.RerollSeedOnDeath = true;
            string seed = play.Session.Seed;
            play.Run("dash Right\nwait 30");
            // The count stays at 1, so the dash after Unload did not turn the cube.
            Assert.Equal(1, play.First<RubikCube>().GetJournalManual.GetCountMoves);
            play.Run("at 100 105\nwait 2\ndie\nwait 1");
            // Splitting on the sound name gives 3 pieces for 2 occurrences: the first pickup and
            // this one are both printed.
            Assert.Equal(3, play.Printed.Split("strawberry_gold_get").Length);
            Assert.False(play.Session.HideSeed);
            Assert.Equal(seed, play.Session.Seed);
        }
    }
}
