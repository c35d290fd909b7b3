/*
 * Checks that each cube type builds with its expected counts of faces and face stickers, starts
 * solved and draws near its entity position, and that an Up turn of a 3x3x3 moves the top layer
 * only. The Cube builder here is the shared JSON source for the other test classes.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class CubeTests {
        /// <summary>
        /// Builds a cube with id 2 at 160,90; more is pasted just before the closing brace, so it
        /// must begin with a comma.
        /// </summary>
        internal static string Cube(string type, string more = "") =>
            $"{{\"id\":2,\"name\":\"EllaFen/RubikCube\",\"x\":160,\"y\":90,\"cubeType\":\"{type}\"{more}}}";

        [Theory]
        [InlineData("2x2x2", 6, 24)] [InlineData("2x2x3", 6, 32)] [InlineData("2x3x3", 6, 42)] [InlineData("3x3x3", 6, 54)]
        [InlineData("Mirror 2x2", 6, 24)] [InlineData("Mirror 3x3", 6, 54)] [InlineData("Mirror Floppy", 6, 34)] [InlineData("Floppy Cube", 6, 30)]
        [InlineData("Dino Cube", 6, 24)] [InlineData("Skewb", 6, 30)] [InlineData("Clover Cube", 6, 48)] [InlineData("Petal Pyraminx", 4, 48)]
        [InlineData("Axis Cube", 6, 42)] [InlineData("Kilominx", 12, 60)] [InlineData("Megaminx", 12, 132)]
        public void EveryTypeBuildsSolvedAndIsDrawnAtTheEntity(string type, int faces, int stickers) {
            Play play = new Play(Play.Room("a", Cube(type)), "room a\nwait 1");
            RubikCube cube = play.First<RubikCube>();
            Assert.Equal((faces, stickers), (cube.GetListFaces.Count, cube.GetListStickers.Count(s => s.isFaceSticker)));
            Assert.All(cube.GetListFaces, f => Assert.True(f.isSolved()));
            // Some pixels are lit within 30 of the cube's position at 160,90, and none within 20
            // of 40,40.
            Assert.True(play.LitAround(new Vector2(160, 90), 30) > 300);
            Assert.Equal(0, play.LitAround(new Vector2(40, 40), 20));
        }

        [Fact]
        public void UpTurnOfA3x3x3MovesTheTopLayerOnly() {
            Play play = new Play(Play.Room("a", Cube("3x3x3", ",\"scrambleRotates\":0,\"delayScramble\":0")), "room a\nwait 2");
            RubikCube cube = play.First<RubikCube>();
            Vector3[] before = cube.GetListStickers.Select(s => s.GetCentralPoint()).ToArray();
            Assert.True(cube.TryRotateAxis(RCMEnum_AxisType.Up, "Clockwise"));
            play.Run("wait 30");
            Vector3[] after = cube.GetListStickers.Select(s => s.GetCentralPoint()).ToArray();
            for (int i = 0; i < before.Length; i++) {
                // Sticker centres above Y 9 belong to the top layer; they keep their height and
                // all but the centre sticker at X = Z = 0 move, while every other sticker stays
                // put.
                if (before[i].Y > 9f) {
                    Assert.Equal(before[i].Y, after[i].Y, 3);
                    if (before[i].X != 0 || before[i].Z != 0) Assert.NotEqual(before[i], after[i]);
                } else Assert.Equal(before[i], after[i]);
            }
            // An Up turn keeps only the Up and Down faces solved, hence 2.
            Assert.Equal(2, cube.GetListFaces.Count(f => f.isSolved()));
        }
    }
}
