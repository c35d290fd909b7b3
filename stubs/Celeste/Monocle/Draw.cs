// Stand-in for the game's Monocle engine: nothing reaches a screen. Rects, lines and points fill a
// 320x180 world frame (HUD ones are dropped); texts and textures are written to the render log.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Monocle {
    public static class Draw {
        public const int WIDTH = 320, HEIGHT = 180;
        public static readonly Color[] Frame = new Color[WIDTH * HEIGHT];
        public static readonly List<string> Log = new List<string>();
        public static bool IsHud;
        private static Vector2 camera;

        public static void Begin(Vector2 camera_position) {
            camera = camera_position;
            Array.Fill(Frame, Color.Black);
            Log.Clear();
            IsHud = false;
        }

        public static void Record(string what, Vector2 at, string detail) =>
            Log.Add($"{(IsHud ? "hud" : "world")} {what} ({at.X:0.#},{at.Y:0.#}) {detail}");

        private static void Plot(int x, int y, Color color) {
            if (IsHud) return;
            x -= (int)Math.Floor(camera.X);
            y -= (int)Math.Floor(camera.Y);
            if (x < 0 || y < 0 || x >= WIDTH || y >= HEIGHT) return;
            Color under = Frame[y * WIDTH + x];
            float keep = 1f - color.A / 255f;
            Frame[y * WIDTH + x] = new Color((int)(color.R + under.R * keep), (int)(color.G + under.G * keep), (int)(color.B + under.B * keep), 255);
        }

        public static void Point(Vector2 at, Color color) => Plot((int)Math.Floor(at.X), (int)Math.Floor(at.Y), color);

        public static void Rect(float x, float y, float width, float height, Color color) {
            if (IsHud) return;
            int x0 = (int)Math.Max(Math.Floor(x), Math.Floor(camera.X) - 1), y0 = (int)Math.Max(Math.Floor(y), Math.Floor(camera.Y) - 1);
            int x1 = (int)Math.Min(Math.Floor(x + width), Math.Floor(camera.X) + WIDTH + 1), y1 = (int)Math.Min(Math.Floor(y + height), Math.Floor(camera.Y) + HEIGHT + 1);
            for (int i = x0; i < x1; i++)
                for (int j = y0; j < y1; j++) Plot(i, j, color);
        }

        public static void Rect(Vector2 at, float width, float height, Color color) => Rect(at.X, at.Y, width, height, color);
        public static void Rect(Rectangle rect, Color color) => Rect(rect.X, rect.Y, rect.Width, rect.Height, color);

        public static void HollowRect(float x, float y, float width, float height, Color color) {
            Rect(x, y, width, 1, color);
            Rect(x, y + height - 1, width, 1, color);
            Rect(x, y + 1, 1, height - 2, color);
            Rect(x + width - 1, y + 1, 1, height - 2, color);
        }

        public static void HollowRect(Vector2 at, float width, float height, Color color) => HollowRect(at.X, at.Y, width, height, color);
        public static void HollowRect(Rectangle rect, Color color) => HollowRect(rect.X, rect.Y, rect.Width, rect.Height, color);

        public static void Line(Vector2 from, Vector2 to, Color color, float thickness = 1f) {
            // The thickness argument is ignored, so every line is one pixel wide, whereas Monocle
            // draws it at that thickness.
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y)));
            for (int i = 0; i <= steps; i++) Point(steps == 0 ? from : Vector2.Lerp(from, to, (float)i / steps), color);
        }

        /// <summary>The world frame of the last render as a binary PPM image.</summary>
        public static void SavePPM(string path) {
            using FileStream file = File.Create(path);
            byte[] head = System.Text.Encoding.ASCII.GetBytes($"P6\n{WIDTH} {HEIGHT}\n255\n");
            file.Write(head, 0, head.Length);
            foreach (Color c in Frame) {
                file.WriteByte(c.R);
                file.WriteByte(c.G);
                file.WriteByte(c.B);
            }
        }
    }
}
