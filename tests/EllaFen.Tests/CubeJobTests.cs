/*
 * Drives scripted play sessions against rooms written as JSON entity strings and checks how cubes
 * react to scrambling, test mode, dashes, rotate blocks, solving, the move journal and the 3D
 * projections. Each test assembles its level text from the Cube, Room and Scheme helpers, runs a
 * command script (room, wait, dash, at, die, savequit, set), then inspects cube state, journal
 * descriptions, sticker centres or the session. Play.Run continues the same session, so every
 * assert depends on all the commands run before it in that test. The active control scheme is read
 * through the static DashController call, so it is checked after the step that should change it.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class CubeJobTests {
        /// <summary>
        /// Appended to a cube's JSON, this asks for zero scramble turns and zero delay, so the cube
        /// starts solved and its journal only ever holds the turns a test makes.
        /// </summary>
        private const string STILL = ",\"scrambleRotates\":0,\"delayScramble\":0";
        /// <summary>
        /// The more argument replaces STILL rather than adding to it, so a caller that wants both
        /// must pass STILL itself, as SolvingScoresAndStaysSolved does.
        /// </summary>
        private static string Cube(string type = "2x2x2", string more = STILL) => CubeTests.Cube(type, more);
        private static string Room(string entities) => Play.Room("a", entities);
        /// <summary>
        /// Reads the manual journal after merging, so three Up turns show as one U' and opposite
        /// turns vanish; the result is the net sequence, not one entry per dash.
        /// </summary>
        private static string[] Moves(RubikCube cube) => cube.GetJournalManual.GetListMoves.Select(m => m.Description).ToArray();
        /// <summary>
        /// Sticker centre points in list order, used as a fingerprint of the whole cube layout.
        /// </summary>
        private static Vector3[] Stickers(RubikCube cube) => cube.GetListStickers.Select(s => s.GetCentralPoint()).ToArray();

        [Fact]
        public void ScrambleFollowsTheSeedAfterItsDelay() {
            string cube = Cube("3x3x3", ",\"scrambleRotates\":12,\"delayScramble\":0.5");
            // Room b, offset 400, holds the same cube with its id changed from 2 to 3, so the two
            // rooms never share an entity id while sharing every scramble setting.
            Play play = new Play(Room(cube) + "," + Play.Room("b", cube.Replace("\"id\":2", "\"id\":3"), 400), "name Ella\nroom a\nwait 20");
            RubikCube a = play.First<RubikCube>();
            // After 20 frames of 1/60 s, about 0.33 s have passed, still inside the 0.5 s delay,
            // so the cube is already in Scramble state but has not turned yet.
            Assert.Equal(RCMEnum_CubeState.Scramble, a.GetState);
            Assert.All(a.GetListFaces, f => Assert.True(f.isSolved()));
            play.Run("wait 200");
            Assert.Equal(RCMEnum_CubeState.Normal, a.GetState);
            Assert.Contains(a.GetListFaces, f => !f.isSolved());
            // The scramble turns are not written to the manual journal, so it stays empty even
            // though faces are mixed.
            Assert.Empty(a.GetJournalManual.GetListMoves);

            play.Run("room b\nwait 220");
            RubikCube b = play.First<RubikCube>();
            Assert.NotSame(a, b);
            // Same player name and same settings in another room give the same layout, so the
            // scramble follows a seed and not the room or the cube object.
            Assert.Equal(Stickers(a).Select(v => v.ToString()), Stickers(b).Select(v => v.ToString()));
            // A run named Bob gets a different layout, which shows the name given by the script
            // feeds the scramble seed.
            RubikCube bob = new Play(Room(cube), "name Bob\nroom a\nwait 220").First<RubikCube>();
            Assert.NotEqual(Stickers(a).Select(v => v.ToString()), Stickers(bob).Select(v => v.ToString()));
        }

        [Fact]
        public void TestModeSkipsTheScrambleAndNeverSolves() {
            // The empty more string leaves the cube's default scramble settings in place, and test
            // mode is set before the room loads so it applies from the start.
            Play play = new Play(Room(Cube("2x2x2", "") + "," + Play.Scheme(3, "Main", "M", "Right=Right Clockwise", "Left=Left Otherwise")),
                "set DebugTools.RubiksTestMode true\nroom a\nwait 100");
            RubikCube cube = play.First<RubikCube>();
            Assert.Equal(RCMEnum_CubeState.Normal, cube.GetState);
            Assert.All(cube.GetListFaces, f => Assert.True(f.isSolved()));
            play.Run("dash Right\nwait 30\ndash Left\nwait 30");
            // On a 2x2x2, R followed by L' turns both layers the same way, which
            // SolvingScoresAndStaysSolved shows counts as solved; here test mode keeps the state
            // Normal and awards no points.
            Assert.Equal(new[] { "R", "L'" }, Moves(cube));
            Assert.Equal(RCMEnum_CubeState.Normal, cube.GetState);
            Assert.Equal(0, play.Session.Points);
        }

        [Fact]
        public void DashesFollowTheSchemeUnlessCancelled() {
            // A cancel zone spanning x 180 to 220 and y 80 to 120 that only applies to dashes to
            // the Right.
            string cancel = "{\"id\":5,\"name\":\"EllaFen/RubikCancelDashTrigger\",\"x\":180,\"y\":80,\"width\":40,\"height\":40,\"dirOnly\":\"Right\"}";
            // Two cubes at the same spot, ids 2 and 6, plus two schemes; UpLeft is bound in
            // neither, Main's Down switches to Scheme1 and Scheme1's Left switches back.
            Play play = new Play(Room(Cube() + "," + Cube().Replace("\"id\":2", "\"id\":6") + "," + cancel + "," +
                Play.Scheme(3, "Main", "Main", "Right=Right Clockwise", "Up=Change direction", "Down=Go to scheme 1", "DownLeft=Up Default") + "," +
                Play.Scheme(4, "Scheme1", "One", "Left=Go to main scheme", "Right=Up Clockwise", "Down=Right Clockwise")), "room a\nwait 2");
            RubikCube cube = play.First<RubikCube>();
            RubikCube other = play.Level.Entities.FindAll<RubikCube>()[1];
            // The unbound UpLeft dash adds nothing, so only Right and DownLeft reach the journal,
            // giving R then U'.
            play.Run("dash Right\nwait 30\ndash UpLeft\nwait 30\ndash DownLeft\nwait 30");
            Assert.Equal(new[] { "R", "U'" }, Moves(cube));
            // Up flips the direction used by Default turns, so DownLeft now adds U, which cancels
            // the U' and leaves only R.
            play.Run("dash Up\ndash DownLeft\nwait 30");
            Assert.Equal(new[] { "R" }, Moves(cube));
            play.Run("dash Down\ndash Right\nwait 30");
            Assert.Equal(RCMEnum_ControlScheme.Scheme1, DashController.GetCurrentScheme().GetScheme);
            Assert.Equal(new[] { "R", "U" }, Moves(cube));
            // Both cubes received every dash, so one dash turns every cube in the room.
            Assert.Equal(Moves(cube), Moves(other));
            play.Run("dash Left\ndash Right\nwait 30");
            // The R does not merge with the earlier R because the U lies between them.
            Assert.Equal(new[] { "R", "U", "R" }, Moves(cube));

            play.Host.Player.StateMachine.State = Player.StRedDash;
            play.Run("dash Right\nwait 30");
            play.Host.Player.StateMachine.State = Player.StStarFly;
            play.Run("dash Right\nwait 30");
            play.Host.Player.StateMachine.State = Player.StNormal;
            // Dashes made in red-dash or star-fly state add nothing; the player is then moved to
            // 200,110, inside the cancel zone, so this Right dash is dropped too and the count
            // stays 3.
            play.Run("at 200 110\nwait 1\ndash Right\nwait 30");
            Assert.Equal(3, Moves(cube).Length);
            // DownLeft is not Right, so the cancel zone lets it through and it adds a fourth
            // entry.
            play.Run("dash DownLeft\nwait 30");
            Assert.Equal(4, Moves(cube).Length);

            play.Run("dash Down\nwait 2");
            Assert.Equal(RCMEnum_ControlScheme.Scheme1, DashController.GetCurrentScheme().GetScheme);
            // Dying puts the controller back on Main even though Scheme1 was active.
            play.Run("die\nwait 2");
            Assert.Equal(RCMEnum_ControlScheme.Main, DashController.GetCurrentScheme().GetScheme);
        }

        [Fact]
        public void BlockTurnsEveryCubeAndRebounds() {
            // A 16 by 16 block at 100,150 that turns axis Y counter-clockwise when dashed into.
            string block = "{\"id\":5,\"name\":\"EllaFen/RubikBlockRotateAxis\",\"x\":100,\"y\":150,\"width\":16,\"height\":16,\"sprite\":\"rotateBlock\",\"animationOnDash\":\"spin\",\"axis\":\"Y\",\"clockwise\":false}";
            Play play = new Play(Room(Cube() + "," + Cube("3x3x3").Replace("\"id\":2", "\"id\":3") + "," + block), "room a\nwait 2\nat 96 165\ndash Right\nwait 30");
            // Both the 2x2x2 and the 3x3x3 record Y', so the block turns every cube without any
            // scheme in the room.
            Assert.All(play.Level.Entities.FindAll<RubikCube>(), c => Assert.Equal(new[] { "Y'" }, Moves(c)));
            Assert.Contains("sprite rotateBlock: play spin", play.Printed);
            Assert.Contains("dash into RubikBlockRotateAxis: Rebound", play.Printed);
            // The Rebound result sends the player back, so horizontal speed ends up negative after
            // dashing right.
            Assert.True(play.Host.Player.Speed.X < 0);
        }

        [Fact]
        public void SolvingScoresAndStaysSolved() {
            string trigger = "{\"id\":5,\"name\":\"EllaFen/RubikMoveTrigger\",\"x\":200,\"y\":0,\"width\":40,\"height\":40}";
            string view = "{\"id\":6,\"name\":\"EllaFen/RubikCubeProjectionEntity\",\"x\":60,\"y\":60}";
            // STILL is passed explicitly because giving more to Cube replaces it.
            Play play = new Play(Room(Cube("2x2x2", STILL + ",\"pointsOnSolve\":150") + "," + trigger + "," + view + "," +
                Play.Scheme(3, "Main", "Main", "Right=Right Clockwise", "Left=Left Otherwise")), "room a\nwait 2");
            play.Session.RerollSeedOnSolve = true;
            string seed = play.Session.Seed;
            RubikCube cube = play.First<RubikCube>();
            play.Run("dash Right\nwait 30");
            Assert.Equal(RCMEnum_CubeState.Normal, cube.GetState);
            // R alone leaves the cube Normal; L' completes the whole-cube turn of the 2x2x2, which
            // counts as solved.
            play.Run("dash Left\nwait 30");

            Assert.Equal(RCMEnum_CubeState.Solved, cube.GetState);
            Assert.Equal(150, play.Session.Points);
            // Session info keyed by the cube's id stores the solved flag and a copy of the
            // journal, which the reload loop below relies on.
            CubeSessionInfo info = play.Session.CubeInfo[cube.GetCubeID];
            Assert.True(info.isCubeSolved);
            Assert.Equal(new[] { "R", "L'" }, info.GetJournal.GetListMoves.Select(m => m.Description));
            Assert.NotEqual(seed, play.Session.Seed);
            Assert.NotNull(play.First<CustomRubikWaveText>());
            // Solving removes the move trigger and the projection entity and adds the wave text.
            Assert.Null(play.First<RubikMoveTrigger>());
            Assert.Null(play.First<RubikCubeProjectionEntity>());
            play.Run("wait 500");
            Assert.True(play.Level.ParticlesFG.Emitted > 40);
            // A solved cube refuses further turns, and TryRotateAxis reports this by returning
            // false.
            Assert.False(cube.TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise"));

            // Dying and save-and-quit both rebuild the cube, which must come back Solved with the
            // same journal, the trigger still gone, its projection changing over five frames, no
            // turns allowed and no second award of points.
            foreach (string again in new[] { "die", "savequit" }) {
                play.Run(again + "\nwait 2");
                RubikCube back = play.First<RubikCube>();
                Assert.NotSame(cube, back);
                Assert.Equal(RCMEnum_CubeState.Solved, back.GetState);
                Assert.Equal(new[] { "R", "L'" }, Moves(back));
                Assert.Null(play.First<RubikMoveTrigger>());
                Vector2 at = back.GetProjection.CalculateProjection(new Vector3(25, 0, 0));
                play.Run("wait 5");
                Assert.NotEqual(at, back.GetProjection.CalculateProjection(new Vector3(25, 0, 0)));
                Assert.False(back.TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise"));
                Assert.Equal(150, play.Session.Points);
            }
        }

        [Fact]
        public void JournalMergesTurnsOnOneAxis() {
            // Replacing 160 with 60 moves the Mirror Floppy from x 160 to x 60, since 160 appears
            // only in the x field of the cube JSON.
            Play play = new Play(Room(Cube("3x3x3") + "," + Cube("Mirror Floppy").Replace("\"id\":2", "\"id\":3").Replace("160", "60")), "room a\nwait 2");
            RubikCube cube = play.First<RubikCube>();
            for (int i = 0; i < 3; i++) cube.TryRotateAxis(RCMEnum_AxisType.Up, "Clockwise");
            // Three clockwise quarter turns merge into one counter-clockwise entry, and a fourth
            // cancels the entry entirely.
            Assert.Equal(new[] { "U'" }, Moves(cube));
            Assert.Equal(1, cube.GetJournalManual.GetCountMoves);
            cube.TryRotateAxis(RCMEnum_AxisType.Up, "Clockwise");
            Assert.Empty(Moves(cube));
            cube.TryRotateAxis(RCMEnum_AxisType.Right, "Otherwise");
            cube.TryRotateAxis(RCMEnum_AxisType.AxisX, "Clockwise");
            cube.TryRotateAxis(RCMEnum_AxisType.Right, "Otherwise");
            Assert.Equal(new[] { "R'", "X", "R'" }, Moves(cube));
            // The X between the two R' turns keeps them apart, yet the count is 2 of the 3
            // entries, so the whole-cube X turn is not counted.
            Assert.Equal(2, cube.GetJournalManual.GetCountMoves);

            RubikCube floppy = play.Level.Entities.FindAll<RubikCube>()[1];
            floppy.TryRotateAxis(RCMEnum_AxisType.UpLeft, "Clockwise");
            Assert.Equal(new[] { "UL" }, Moves(floppy));
        }

        [Theory]
        [InlineData(2, "F2")] [InlineData(3, "F,F',-")] [InlineData(4, "F,F2,F',-")] [InlineData(5, "F,F2,F2',F',-")]
        public void MovesAreNamedByTheAxisModulus(int modulus, string names) {
            Axis axis = new AxisSurface(Vector3.Zero, Vector3.UnitX, Vector3.UnitY, Vector3.Zero, RCMEnum_AxisType.Front, modulus);
            Journal journal = new Journal();
            foreach (string name in names.Split(',')) {
                journal.AddMove(axis, true, false);
                Assert.Equal(name == "-" ? new string[0] : new[] { name }, journal.GetListMoves.Select(m => m.Description));
            }
            journal = new Journal();
            journal.AddMove(axis, false, true);
            // One move made with the two flags swapped reads F', except with modulus 2 where it
            // reads F.
            Assert.Equal(modulus == 2 ? "F" : "F'", journal.GetListMoves.Single().Description);
        }

        [Fact]
        public void MoveTriggerTiltsEveryViewByThePlayersPlace() {
            // A move trigger covering the whole 320 by 180 room with koefRotate 0.5, and a
            // projection view at 60,60 with dy 0.
            string trigger = "{\"id\":5,\"name\":\"EllaFen/RubikMoveTrigger\",\"x\":0,\"y\":0,\"width\":320,\"height\":180,\"koefRotate\":0.5}";
            string view = "{\"id\":6,\"name\":\"EllaFen/RubikCubeProjectionEntity\",\"x\":60,\"y\":60,\"dy\":0}";
            Play play = new Play(Room(Cube() + "," + trigger + "," + view), "room a\nat 160 95.5\nwait 1");
            CubeProjection cube = play.First<RubikCube>().GetProjection, second = play.First<RubikCubeProjectionEntity>().GetProjection;
            // With the player at x 160, the room's middle, the point 25 units along X projects to
            // 160 + 25 = 185, so there is no tilt.
            Assert.Equal(185f, cube.CalculateProjection(new Vector3(25, 0, 0)).X, 2);
            play.Run("at 0 95.5\nwait 1");
            // With the player at x 0, one frame later the tilt is 0.3 rad and 60 frames later 0.6
            // rad, so the tilt moves over time rather than jumping; the view at 60 gets the same
            // 0.6 rad tilt.
            Assert.Equal(160f + 25f * (float)System.Math.Cos(0.3), cube.CalculateProjection(new Vector3(25, 0, 0)).X, 2);
            play.Run("wait 60");
            Assert.Equal(160f + 25f * (float)System.Math.Cos(0.6), cube.CalculateProjection(new Vector3(25, 0, 0)).X, 2);
            Assert.Equal(60f + 25f * (float)System.Math.Cos(0.6), second.CalculateProjection(new Vector3(25, 0, 0)).X, 2);
        }

        [Fact]
        public void ProjectionEntityShowsTheFirstCubeTiltedAndScaled() {
            string view = "{\"id\":6,\"name\":\"EllaFen/RubikCubeProjectionEntity\",\"x\":60,\"y\":60,\"size\":0.5}";
            Play play = new Play(Room(Cube() + "," + view), "room a\nwait 2");
            CubeProjection second = play.First<RubikCubeProjectionEntity>().GetProjection;
            // With size 0.5 the point 25 along X lands 12.5 left of the view's centre: 60 - 12.5 =
            // 47.5.
            Assert.Equal(new Vector2(47.5f, 60f), second.CalculateProjection(new Vector3(25, 0, 0)));
            // Counts lit pixels within 14 of the view's centre; a range is used rather than an
            // exact figure.
            Assert.InRange(play.LitAround(new Vector2(60, 60), 14), 400, 700);
            Color back_right = play.Pixel(54, 55);
            play.First<RubikCube>().TryRotateAxis(RCMEnum_AxisType.Right, "Clockwise");
            play.Run("wait 30");
            play.Render();
            // The view redraws from the first cube, so turning that cube changes the colour at
            // 54,55.
            Assert.NotEqual(back_right, play.Pixel(54, 55));
        }
    }
}
