using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
    //small text in room coordinates, drawn with the game's font
    internal static class CustomTextController {
        private const float FONT_SCALE = 0.2f;

        public static int GetTextLength(string text, int scale = 1) => (int)(ActiveFont.Measure(text).X * FONT_SCALE * scale);

        public static void DrawText(string text, Vector2 pos, Color color, int scale = 1) => ActiveFont.Draw(text, pos, Vector2.Zero, new Vector2(FONT_SCALE * scale), color);
    }
}
