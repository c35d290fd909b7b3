/*
 * Tests the seed: how the first seed comes from the save name, how the label and computer show it,
 * the computer's editing window, rerolling on death, and what grabbing a golden berry changes.
 * Fresh Play instances with the same save name are compared, which shows the first seed is a
 * function of that name. The cube records the seed it was built with, so the label can show cube
 * and map seeds apart once they differ.
 */
using System.Linq;
using Celeste.Mod.EllaFen._Lani;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class SeedJobTests {
        private const string LABEL = "{\"id\":7,\"name\":\"EllaFen/SeedLabel\",\"x\":160,\"y\":20}";
        private const string COMPUTER = "{\"id\":8,\"name\":\"EllaFen/SeedComputer\",\"x\":100,\"y\":160}";
        private static readonly string CUBE = CubeTests.Cube("2x2x2", ",\"scrambleRotates\":0,\"delayScramble\":0");

        [Fact]
        public void FirstSeedFollowsTheSaveNameAndTheLabelShowsIt() {
            // Each Play is a fresh game. The same save name gives the same seed and a different
            // name gives another.
            string seed = new Play(Play.Room("a", CUBE), "name Ella\nroom a").Session.Seed;
            Assert.Contains($"\"Seed: {seed}\"", new Play(Play.Room("a", LABEL), "name Ella\nroom a\nwait 1").Render());
            Assert.NotEqual(seed, new Play(Play.Room("a", CUBE), "name Bob\nroom a").Session.Seed);
            Play play = new Play(Play.Room("a", CUBE + "," + LABEL), "name Ella\nroom a\nwait 1");
            Assert.Equal(seed, play.Session.Seed);
            // Four symbols, from 0-9 and A-Z without O: 10 + 25 = 35 symbols, which matches the %
            // 35 below.
            Assert.Matches("^[0-9A-NP-Z]{4}$", seed);
            Assert.Equal(seed, play.Session.CubeInfo.Values.Single().GetSeed);
            Assert.Contains($"hud text (855,99) \"Seed: {seed}\" x0.7", play.Render());

            // A new map seed while the cube keeps its old one makes the label show both seeds.
            SeedController.GenerateNewSeed();
            SeedController.UpdateSeedEntities(play.Level);
            string hud = play.Render();
            Assert.Contains($"\"Cube seed: {seed}\"", hud);
            Assert.Contains($"\"Map seed: {play.Session.Seed}\" x0.49", hud);

            play.Session.HideSeed = true;
            SeedController.UpdateSeedEntities(play.Level);
            Assert.Contains("\"Seed: Hidden\"", play.Render());
        }

        [Fact]
        public void ComputerEditsTheSeed() {
            Play play = new Play(Play.Room("a", CUBE + "," + LABEL + "," + COMPUTER), "name Ella\nroom a\nwait 1");
            string seed = play.Session.Seed;
            Assert.Contains($"world text (76,155) \"{seed}\" x0.4", play.Render());
            // Talking at the computer puts the player in the dummy state and draws the window in
            // two slices, with two arrows.
            play.Run("at 100 170\npress talk\nwait 1");
            Assert.Equal(Player.StDummy, play.Host.Player.StateMachine.State);
            string hud = play.Render();
            Assert.Contains("hud texture (0,322) Evidence02/rcm/window[0,322,1920x176]", hud);
            Assert.Contains("hud texture (0,0) Evidence02/rcm/window[0,0,1920x322]", hud);
            Assert.Contains("\"New seed on every death\"", hud);
            Assert.Equal(2, hud.Split('\n').Count(l => l.Contains("arrow")));

            // Four menuleft presses while the seed row is selected move between letters and change
            // them. The wait of 30 lets the letter scroll finish.
            play.Run("press menuup\nwait 1\npress menuleft\nwait 1\npress menuleft\nwait 1\npress menuleft\nwait 1\npress menuleft\nwait 1\npress menudown\nwait 30");
            // The first letter goes one symbol forward and the last one back. Adding 34 mod 35 is
            // a step of -1 with wraparound, so index 0 becomes 34.
            string edited = SeedController.SEED_LETTERS[(SeedController.SEED_LETTERS.IndexOf(seed[0]) + 1) % 35] + seed.Substring(1, 2)
                + SeedController.SEED_LETTERS[(SeedController.SEED_LETTERS.IndexOf(seed[3]) + 34) % 35];
            // The dash press sets the reroll-on-death box before the window is closed with talk.
            play.Run("press menuright\nwait 1\npress dash\nwait 1\npress menudown\nwait 1\npress talk\nwait 1");
            Assert.Equal(edited, play.Session.Seed);
            Assert.True(play.Session.RerollSeedOnDeath);
            Assert.Equal(Player.StNormal, play.Host.Player.StateMachine.State);
            hud = play.Render();
            Assert.Contains($"\"Map seed: {edited}\"", hud);
            Assert.Contains($"\"{edited}\" x0.4", hud);
            Assert.DoesNotContain("window", hud);

            // Changing a letter and then closing with talk from the seed row leaves the seed
            // unchanged.
            play.Run("press talk\nwait 1\npress menuup\nwait 1\npress menuleft\nwait 1\npress talk\nwait 1");
            Assert.Equal(edited, play.Session.Seed);
            Assert.Equal(Player.StNormal, play.Host.Player.StateMachine.State);
            // Pausing while the window is open closes it and returns the player to the normal
            // state.
            play.Run("press talk\nwait 1\npause\nwait 1\nunpause\nwait 1");
            Assert.Equal(Player.StNormal, play.Host.Player.StateMachine.State);
            Assert.DoesNotContain("window", play.Render());

            //Cancel mid-scroll: on reopening the letter is drawn centred again
            play.Run("press talk\nwait 1\npress menuup\nwait 1\npress menuup\npress menuleft\npress talk\nwait 30\npress talk\nwait 1");
            Assert.Contains($"hud text (540,320) \"{edited[0]}\"", play.Render());
        }

        [Fact]
        public void DeathRerollsTheSeedOnlyWithTheBoxSet() {
            // One death with the box unset keeps both the session seed and the cube's seed.
            Play play = new Play(Play.Room("a", CUBE + "," + COMPUTER), "name Ella\nroom a\nwait 1\ndie\nwait 1");
            string seed = play.Session.Seed;
            Assert.Equal(seed, play.Session.CubeInfo.Values.Single().GetSeed);
            play.Session.RerollSeedOnDeath = true;
            play.Run("die\nwait 1");
            // With the box set, a death gives a new seed, and the cube is rebuilt with that same
            // seed.
            Assert.NotEqual(seed, play.Session.Seed);
            Assert.Equal(play.Session.Seed, play.Session.CubeInfo.Values.Single().GetSeed);
        }

        [Fact]
        public void GoldenRerollsAndHidesTheSeed() {
            string golden = "{\"id\":9,\"name\":\"goldenBerry\",\"x\":100,\"y\":100}";
            // The background appears only during a golden run, and the door is there only outside
            // one.
            string background = "{\"id\":10,\"name\":\"EllaFen/CustomRubikBackground\",\"x\":0,\"y\":0,\"width\":64,\"height\":64,\"appear\":\"Golden only\"}";
            string door = "{\"id\":11,\"name\":\"EllaFen/CustomRubikPointsDoor\",\"x\":280,\"y\":100,\"width\":16,\"height\":64,\"requires\":100,\"appear\":\"Not golden only\"}";
            Play play = new Play(Play.Room("a", CUBE + "," + LABEL + "," + COMPUTER + "," + golden + "," + background + "," + door), "name Ella\nroom a\nwait 1");
            string seed = play.Session.Seed;
            Assert.False(play.First<CustomRubikBackground>().Visible);
            // Before the golden, the door's two solids are the room's only solids.
            Assert.Equal(2, play.Level.Entities.FindAll<Solid>().Count);
            play.Run("at 100 105\nwait 2");

            Assert.True(play.Level.Session.GrabbedGolden);
            // The grab rerolls the seed, hides it and sets reroll on solve. It also swaps the
            // golden-only and not-golden-only entities.
            Assert.NotEqual(seed, play.Session.Seed);
            Assert.True(play.Session.HideSeed);
            Assert.True(play.Session.RerollSeedOnSolve);
            Assert.True(play.First<CustomRubikBackground>().Visible);
            Assert.False(play.First<CustomRubikPointsDoor>().Visible);
            Assert.Empty(play.Level.Entities.FindAll<Solid>());
            string world = play.Render();
            Assert.Contains("\"Seed: Hidden\"", world);
            // The computer shows dashes in place of the hidden seed.
            Assert.Contains("\"----\"", world);
            Assert.Contains("\"T\"", world);
            play.Run("press talk\nwait 1");
            // During a golden run, talking at the computer does not open it.
            Assert.Equal(Player.StNormal, play.Host.Player.StateMachine.State);

            // A wave text appears within 280 frames of the grab and is gone 30 frames later.
            play.Run("wait 280");
            Assert.NotNull(play.First<CustomRubikWaveText>());
            play.Run("wait 30");
            Assert.Null(play.First<CustomRubikWaveText>());
            string hidden = play.Session.Seed;
            // A second grab of the golden does not reroll the seed again.
            play.Run("at 40 170\nwait 1\nat 100 105\nwait 2");
            Assert.Equal(hidden, play.Session.Seed);
        }
    }
}
