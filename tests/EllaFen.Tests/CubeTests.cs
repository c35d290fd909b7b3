using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Celeste.Mod.EllaFen.Tests {
    public class CubeTests {
        internal static string Cube(string type, string more = "") =>
            $"{{\"id\":2,\"name\":\"EllaFen/RubikCube\",\"x\":160,\"y\":90,\"cubeType\":\"{type}\"{more}}}";

        [Theory]
        [InlineData("2x2x2")] [InlineData("2x2x3")] [InlineData("2x3x3")] [InlineData("3x3x3")]
        [InlineData("Mirror 2x2")] [InlineData("Mirror 3x3")] [InlineData("Mirror Floppy")] [InlineData("Floppy Cube")]
        [InlineData("Dino Cube")] [InlineData("Skewb")] [InlineData("Clover Cube")] [InlineData("Petal Pyraminx")]
        [InlineData("Axis Cube")] [InlineData("Kilominx")] [InlineData("Megaminx")]
        public void EveryTypeBuildsSolvedAndIsDrawnAtTheEntity(string type) {
            Play play = new Play(Play.Room("a", Cube(type)), "room a\nwait 1");
            RubikCube cube = play.First<RubikCube>();
            Assert.NotEmpty(cube.GetListFaces);
            Assert.All(cube.GetListFaces, f => Assert.True(f.isSolved()));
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
                if (before[i].Y > 9f) {
                    Assert.Equal(before[i].Y, after[i].Y, 3);
                    if (before[i].X != 0 || before[i].Z != 0) Assert.NotEqual(before[i], after[i]);
                } else Assert.Equal(before[i], after[i]);
            }
            Assert.Equal(2, cube.GetListFaces.Count(f => f.isSolved()));
        }
    }
}
