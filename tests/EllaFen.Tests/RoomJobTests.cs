/*
 * Tests the single-purpose room entities: background, points display, points door, solved signal,
 * level-load block, debug teleport trigger and hook-stop trigger. Each test builds one or two
 * rooms around the entity and drives the player with script commands such as at, dash, die and
 * wait. It then checks the draw log, frame pixels, session flags and printed sound, dialog and
 * room-load lines.
 */
using System.Linq;
using Celeste.Mod.EllaFen._Lani;
using Microsoft.Xna.Framework;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class RoomJobTests {
        /// <summary>
        /// The cube id c1 is what the solved signal's cubeID refers to.
        /// </summary>
        private static readonly string CUBE = CubeTests.Cube("2x2x2", ",\"scrambleRotates\":0,\"delayScramble\":0,\"cubeID\":\"c1\"");
        /// <summary>
        /// A 16x16 block at (100,150). Each dash adds 0.5, and when full it shows the dialogue and
        /// then loads room b.
        /// </summary>
        private const string LOADER = "{\"id\":4,\"name\":\"EllaFen/InteractiveLevelLoadEntity\",\"x\":100,\"y\":150,\"width\":16,\"height\":16," +
            "\"valueAdd\":0.5,\"levelLoad\":\"b\",\"dialogueBefore\":\"EVIDENCE02_RCM_MESSAGE_SEEDREROLLED\",\"colorFill\":\"00FF00\",\"colorBack\":\"FF000080\"}";

        [Fact]
        public void BackgroundTilesAvoidSolids() {
            string background = "{\"id\":3,\"name\":\"EllaFen/CustomRubikBackground\",\"x\":0,\"y\":0,\"width\":320,\"height\":180,\"alpha\":1,\"appear\":\"Not golden only\"}";
            // The loader's back colour is emptied so nothing of it fills its own area.
            Play play = new Play(Play.Room("a", background + "," + LOADER.Replace("\"colorBack\":\"FF000080\"", "\"colorBack\":\"\"")), "room a\nwait 1");
            play.Render();
            // These points lie off the room's solids, so background tiles are drawn there.
            Assert.All(new[] { new Point(4, 4), new Point(300, 20), new Point(92, 156) }, p => Assert.NotEqual(Color.Black, play.Pixel(p.X, p.Y)));
            Assert.Equal(Color.Black, play.Pixel(7, 4));
            // The loader's area, which has no back colour here, stays black, so the background
            // tiles leave it uncovered.
            Assert.Equal(Color.Black, play.Pixel(105, 155));
            Assert.True(play.First<CustomRubikBackground>().Visible);
        }

        [Fact]
        public void PointsDisplayShowsTheSessionPoints() {
            string display = "{\"id\":3,\"name\":\"EllaFen/CustomRubikPointsDisplay\",\"x\":200,\"y\":20,\"digits\":5}";
            Play play = new Play(Play.Room("a", display), "room a");
            play.Session.Points = 300;
            // Points are set after the room loaded, and the display shows them only after a
            // respawn.
            play.Run("die\nwait 1");
            string[] drawn = play.Render().Split('\n');
            // The display is at x 200 with 5 digits spaced 6 apart, so the slots are at 200, 206,
            // 212, 218 and 224. For 300, only the last three are drawn, at 212, 218 and 224.
            Assert.Equal(new[] {
                "world texture (212,20) Evidence02/objects_cubes/display/num03",
                "world texture (218,20) Evidence02/objects_cubes/display/num00",
                "world texture (224,20) Evidence02/objects_cubes/display/num00" }, drawn);
        }

        [Fact]
        public void PointsDoorCountsDrainsAndOpens() {
            string door = "{\"id\":3,\"name\":\"EllaFen/CustomRubikPointsDoor\",\"x\":200,\"y\":100,\"width\":16,\"height\":64,\"requires\":250,\"color\":\"223344\"}";
            Play play = new Play(Play.Room("a", door), "room a");
            play.Session.Points = 300;
            play.Run("die\nwait 1");
            Assert.Contains("world text (190,120) \"POINTS\"", play.Render());
            // The counter starts at zero even though the session holds 300 points.
            Assert.Contains("\"000/250\"", play.Render());
            // Standing by the door for 60 frames moves points into its counter, to somewhere
            // between 030 and 069.
            play.Run("at 190 164\nwait 60");
            Assert.Matches("\"0[3-6][0-9]/250\"", play.Render());
            // Walking away drains the counter back to zero.
            play.Run("at 40 170\nwait 120");
            Assert.Contains("\"000/250\"", play.Render());
            int before = play.Printed.Length;
            // Output is measured from before, so only the sounds from this fill are counted.
            play.Run("at 190 164\nwait 300");
            // The opened flag is named after the door's entity id, 3.
            Assert.Contains("EllaFen_CustomRubikPointsDoorOpened_3", play.Level.Session.Flags);
            Assert.Equal(25, play.Printed.Substring(before).Split('\n').Count(l => l == "sound: event:/game/09_core/frontdoor_heartfill"));
            Assert.Contains("sound: event:/game/09_core/frontdoor_unlock", play.Printed.Substring(before));
            Assert.DoesNotContain("POINTS", play.Render());
            play.Run("wait 200");
            Solid[] solids = play.Level.Entities.FindAll<Solid>().ToArray();
            Assert.All(solids, s => Assert.Equal(8f, s.Height));
            // The lower solid ends at the door's bottom, 100 + 64 = 164. At 8 high its Y is 164 -
            // 8 = 156.
            Assert.Equal(156f, solids[1].Y);

            // The door stays open after a respawn.
            play.Run("die\nwait 1");
            Assert.All(play.Level.Entities.FindAll<Solid>(), s => Assert.Equal(8f, s.Height));
        }

        [Fact]
        public void SolvedSignalStaysOnlyForASolvedCube() {
            string signal = "{\"id\":3,\"name\":\"EllaFen/CustomRubikSolvedSignal\",\"x\":10,\"y\":10,\"width\":20,\"height\":20,\"cubeID\":\"c1\",\"color\":\"FFFFFF\",\"opacity\":1}";
            Play play = new Play(Play.Room("a", CUBE + "," + signal), "room a\nwait 2");
            // Before any turn the signal is not present.
            Assert.Null(play.First<CustomRubikSolvedSignal>());
            RubikCube cube = play.First<RubikCube>();
            // A Right clockwise turn and a Left Otherwise turn leave the cube with id c1 counted
            // as solved, so after a respawn the signal stays.
            cube.TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise");
            cube.TryRotateAxis(RCMEnum_AxisType.Left, "Otherwise");
            play.Run("wait 30\ndie\nwait 1");
            Assert.NotNull(play.First<CustomRubikSolvedSignal>());
            play.Render();
            // (15,15) lies inside the signal's 20x20 area at (10,10), drawn in its colour FFFFFF
            // at full opacity.
            Assert.Equal(Color.White, play.Pixel(15, 15));
        }

        [Fact]
        public void LevelLoadBlockFillsDrainsAndTeleports() {
            // Room a's player is placed just left of the loader at (96,165) and dashes into it.
            Play play = new Play(Play.Room("a", LOADER) + "," + Play.Room("b", "", 400), "room a\nat 96 165\ndash Right\nwait 1");
            Assert.Contains("dash into InteractiveLevelLoadEntity: Bounce", play.Printed);
            play.Render();
            // One dash fills half the block: 100 + 16 * 0.5 = 108. Pixel 107 shows the fill colour
            // and 109 the back colour.
            Assert.Equal(Color.Lime, play.Pixel(107, 155));
            Assert.Equal(new Color(128, 0, 0), play.Pixel(109, 155));
            play.Run("wait 120");
            play.Render();
            // After 120 frames the fill has drained away.
            Assert.Equal(new Color(128, 0, 0), play.Pixel(107, 155));
            // Two dashes at 0.5 each fill the block, which shows the dialogue and a few frames
            // later transitions to room b.
            play.Run("dash Right\ndash Right\nwait 1");
            Assert.Contains("dialog EVIDENCE02_RCM_MESSAGE_SEEDREROLLED: The seed was rerolled!", play.Printed);
            play.Run("wait 2");
            Assert.Contains("load room b (Transition)", play.Printed);
            Assert.Equal("b", play.Level.Session.Level);
        }

        [Fact]
        public void DebugTeleportTriggerTakesThePlayerOnce() {
            string trigger = "{\"id\":3,\"name\":\"EllaFen/DebugTeleportTrigger\",\"x\":200,\"y\":140,\"width\":20,\"height\":40,\"room\":\"b\"}";
            Play play = new Play(Play.Room("a", trigger) + "," + Play.Room("b", "", 400), "room a\nwait 1");
            // The trigger labels itself with its target room above its area, at scale 0.2.
            Assert.Contains("world text (207,114) \"b\" x0.2", play.Render());
            play.Run("at 210 175\nwait 3");
            Assert.Equal("b", play.Level.Session.Level);
            // The player is still inside the trigger after arriving, yet room b is loaded only
            // once.
            Assert.Single(play.Printed.Split('\n'), l => l == "load room b (Transition)");
        }

        [Fact]
        public void LaniHookStopTriggerStopsThePlayerWhenHooksExist() {
            string trigger = "{\"id\":3,\"name\":\"EllaFen/LaniHookStopTrigger\",\"x\":200,\"y\":140,\"width\":20,\"height\":40,\"oneUse\":false}";
            Play play = new Play(Play.Room("a", trigger), "room a\nwait 1\ndash Right\nat 210 175\nwait 1");
            // Without hooks the trigger leaves the dash speed of 240 untouched.
            Assert.Equal(new Vector2(240, 0), play.Host.Player.Speed);
            // With two hooks present, entering the trigger stops the player and removes both
            // hooks.
            play.Level.Add(new LaniHook());
            play.Level.Add(new LaniHook());
            play.Run("at 40 170\nwait 1\nat 210 175\nwait 2");
            Assert.Equal(Vector2.Zero, play.Host.Player.Speed);
            Assert.Empty(play.Level.Entities.FindAll<LaniHook>());
            // With oneUse false the trigger stays after firing.
            Assert.NotNull(play.First<LaniHookStopTrigger>());

            // Replace changes only oneUse, the one "false" in the string. The trigger is then
            // removed after one entry, even with no hooks present.
            Play once = new Play(Play.Room("a", trigger.Replace("false", "true")), "room a\nwait 1\nat 210 175\nwait 2");
            Assert.Null(once.First<LaniHookStopTrigger>());
        }
    }
}
