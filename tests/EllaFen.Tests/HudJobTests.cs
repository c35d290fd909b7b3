/*
 * Checks what the HUD and world overlays draw for cube state, by matching the text lines returned
 * by Play.Render. The move display, the direction hint, the scheme switch, the talk-driven texture
 * and the debug UI are each placed in a room and driven by dashes, held or released talk, direct
 * turns or settings. Expected lines carry positions, scales and colours, so a layout change shows
 * up as a string mismatch.
 */
using System.Linq;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class HudJobTests {
        private const string STILL = ",\"scrambleRotates\":0,\"delayScramble\":0";
        private const string TEXTURE = "Evidence02/objects_cubes/seed_computer/idle00";

        /// <summary>
        /// Builds a move display at x,20 of the given width and height 60; grid defaults to two
        /// columns with 10 between rows, and passing another grid string replaces both keys.
        /// </summary>
        private static string Display(int id, int x, int width, string grid = "\"columns\":2,\"colDY\":10,") =>
            $"{{\"id\":{id},\"name\":\"EllaFen/RubikDisplayMove\",\"x\":{x},\"y\":20,\"width\":{width},\"height\":60,\"texture\":\"{TEXTURE}\"," +
            grid + "\"colX\":4,\"colY\":14,\"colDX\":20,\"titleY\":4,\"colorTextMovesUnreg\":\"E5000B\",\"colorTextMoves\":\"00FF11\"}";

        [Fact]
        public void DisplayShowsTheStateAndTheNewestMoves() {
            // Room a holds a cube that scrambles four turns, a two-column display at 200, one at
            // 20 and one at 100 without a columns key; room b, offset 320, holds a display with
            // neither columns nor colDY.
            Play play = new Play(Play.Room("a", CubeTests.Cube("3x3x3", ",\"scrambleRotates\":4,\"delayScramble\":0") + "," + Display(4, 200, 100) + "," + Display(5, 20, 80) + "," + Display(6, 100, 80, "\"colDY\":10,")) +
                "," + Play.Room("b", Display(7, 20, 80, ""), 320), "room a\nwait 11");
            string hud = play.Render();
            // Eleven frames into the scramble the display shows a two-digit percentage, both with
            // the Scrambling label and alone.
            Assert.Matches("\"Scrambling [1-9][0-9]%\"", hud);
            Assert.Matches("\"[1-9][0-9]%\"", hud);
            play.Run("wait 60");
            hud = play.Render();
            Assert.Contains("\"Moves: 0\"", hud);
            Assert.Contains("\"0\"", hud);
            // No text shows the raw texture path, which would start with [EVIDENCE02.
            Assert.DoesNotContain("[EVIDENCE02", hud);

            RubikCube cube = play.First<RubikCube>();
            cube.TryRotateAxis(RCMEnum_AxisType.AxisX, "Clockwise");
            for (int i = 0; i < 3; i++) {
                cube.TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise");
                cube.TryRotateAxis(RCMEnum_AxisType.Up, "Clockwise");
            }
            play.Run("wait 30");
            hud = play.Render();
            // Seven entries are made (X and then R, U three times), but the count reads 6 because
            // X is not counted, and X is drawn in the unregistered red while R is green.
            Assert.Contains("\"Moves: 6\"", hud);
            // Cells start at 200 + colX 4 = 204 and 20 + colY 14 = 34, move 20 right for the
            // second column and 10 down per row, filling rows left to right; the seventh entry
            // lands at 204,64.
            Assert.Contains("world text (204,34) \"X\" x0.2 #E5000BFF", hud);
            Assert.Contains("world text (224,34) \"R\" x0.2 #00FF11FF", hud);
            Assert.Contains("world text (204,64) \"U\"", hud);

            cube.TryRotateAxis(RCMEnum_AxisType.Front, "Clockwise");
            cube.TryRotateAxis(RCMEnum_AxisType.Back, "Clockwise");
            play.Run("wait 30");
            hud = play.Render();
            // With nine entries the first cell becomes "..." and the newest six follow, so F lands
            // at 224,54 and B at 204,64 while X drops out.
            Assert.Contains("world text (204,34) \"...\"", hud);
            Assert.DoesNotContain("\"X\"", hud);
            Assert.Contains("world text (224,54) \"F\"", hud);
            Assert.Contains("world text (204,64) \"B\"", hud);
            Assert.Contains("world text (104,54) \"F\"", hud);

            play.Run("room b\nwait 2");
            // The room b display draws only its texture, at 320 + 20 = 340, and no text.
            Assert.Equal(new[] { "world texture (340,20) " + TEXTURE }, play.Render().Split('\n'));
        }

        [Fact]
        public void HoldingTalkReversesDefaultTurns() {
            string hint = "{\"id\":4,\"name\":\"EllaFen/RubikSwitchCubeDirection\",\"x\":100,\"y\":30}";
            Play play = new Play(Play.Room("a", CubeTests.Cube("2x2x2", STILL) + "," + hint + "," + Play.Scheme(3, "Main", "M", "Right=Right Default", "Up=Up Default")), "room a\nwait 2");
            RubikCube cube = play.First<RubikCube>();
            // Before talk is held, the hint reads clockwise in the dim 4C grey.
            Assert.Contains("hud text (640,159) \"Turns go clockwise\" x0.7 #4C4C4C4C", play.Render());
            // Holding talk makes the Default turn bound to Right go counter-clockwise, R'.
            play.Run("hold talk\nwait 2\ndash Right\nwait 30");
            Assert.Equal("R'", cube.GetJournalManual.GetListMoves.Last().Description);
            string hud = play.Render();
            Assert.Contains("hud text (640,159) \"Turns go counter-clockwise\" x0.7 #FFFFFFFF", hud);
            Assert.Contains("hud texture (577.6,157.6) controls/keyboard/oemquestion", hud);
            play.Run("release talk\nwait 2\ndash Up\nwait 30");
            // After release the Default turn bound to Up goes clockwise again, U.
            Assert.Equal("U", cube.GetJournalManual.GetListMoves.Last().Description);
        }

        [Fact]
        public void TalkSwitchesTheScheme() {
            string sw = "{\"id\":4,\"name\":\"EllaFen/RubikSwitchScheme\",\"x\":100,\"y\":30,\"whenPressed\":\"Scheme2\",\"whenReleased\":\"Main\"}";
            Play play = new Play(Play.Room("a", CubeTests.Cube("2x2x2", STILL) + "," + sw + "," + Play.Scheme(3, "Main", "Turn right", "Right=Right Clockwise") + "," +
                Play.Scheme(5, "Scheme2", "Turn up", "Right=Up Clockwise")), "room a\nwait 2\nhold talk\nwait 1\ndash Right\nwait 30");
            // While talk is held the whenPressed scheme is active, so Right gives U.
            Assert.Equal(RCMEnum_ControlScheme.Scheme2, DashController.GetCurrentScheme().GetScheme);
            Assert.Equal("U", play.First<RubikCube>().GetJournalManual.GetListMoves.Last().Description);
            Assert.Contains("\"Turn up\" x0.7 #FFFFFFFF", play.Render());
            play.Run("release talk\nwait 1\ndash Right\nwait 30");
            Assert.Equal(RCMEnum_ControlScheme.Main, DashController.GetCurrentScheme().GetScheme);
            Assert.Equal("R", play.First<RubikCube>().GetJournalManual.GetListMoves.Last().Description);
            // After release Main is active again; the active scheme's label draws white and an
            // inactive one in dim 4C grey.
            Assert.Contains("\"Turn right\" x0.7 #4C4C4C4C", play.Render());
        }

        [Fact]
        public void TextureShowsWhileTalkIsHeldOrReleasedWhenInverted() {
            string shown = $"{{\"id\":4,\"name\":\"EllaFen/RubikSwitchTexture\",\"x\":100,\"y\":30,\"texture\":\"{TEXTURE}\"}}";
            string inverted = $"{{\"id\":5,\"name\":\"EllaFen/RubikSwitchTexture\",\"x\":200,\"y\":30,\"texture\":\"{TEXTURE}\",\"inverted\":true}}";
            Play play = new Play(Play.Room("a", shown + "," + inverted), "room a\nwait 2");
            // With talk released only the inverted texture is drawn; each texture is drawn 12 left
            // and 12 up from its entity, so 200,30 gives 188,18.
            Assert.Equal(new[] { "world texture (188,18) " + TEXTURE }, play.Render().Split('\n'));
            play.Run("hold talk\nwait 1");
            Assert.Equal(new[] { "world texture (88,18) " + TEXTURE }, play.Render().Split('\n'));
        }

        [Fact]
        public void DebugUiFollowsTheSetting() {
            Play play = new Play(Play.Room("a", CubeTests.Cube("2x2x2", STILL)), "room a\nwait 2");
            Assert.DoesNotContain("SOLVED", play.Render());
            play.Run("set DebugTools.RubiksShowDebugUI Short\nwait 2");
            string hud = play.Render();
            // Short mode draws six SOLVED labels and a 6/6 total but no per-sticker codes.
            Assert.Equal(6, hud.Split('\n').Count(l => l.Contains("\"SOLVED\"")));
            Assert.Contains("\"SOLVED: 6/6\"", hud);
            Assert.DoesNotContain("\"00+\"", hud);

            play.First<RubikCube>().TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise");
            play.Run("set DebugTools.RubiksShowDebugUI Normal\nwait 30");
            hud = play.Render();
            Assert.Contains("\"SOLVED: 2/6\"", hud);
            Assert.Equal(4, hud.Split('\n').Count(l => l.Contains("\"SCRAMBLED\"")));
            // After one R turn, 2 of 6 faces stay solved and the other 4 are SCRAMBLED; Normal
            // mode adds one three-character code for each of the 2x2x2's 24 face stickers.
            Assert.Equal(24, hud.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, "\"[-+0]{3}\"")));

            play.Run("set DebugTools.RubiksShowDebugUI Extended\nwait 1");
            // Extended mode shows three whole numbers for each of the 24 stickers.
            Assert.Equal(24, play.Render().Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, "\"-?[0-9]+ -?[0-9]+ -?[0-9]+\"")));
            play.Run("set DebugTools.RubiksShowDebugUI None\nwait 1");
            Assert.DoesNotContain("SOLVED", play.Render());
        }
    }
}
