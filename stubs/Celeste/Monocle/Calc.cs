// Stand-in for the game's Monocle engine: Calc's colour parsing and its stack of random generators.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Monocle {
    public static class Calc {
        public static Random Random = new Random();
        private static readonly Stack<Random> random_stack = new Stack<Random>();

        /// <summary>Hex RRGGBB, with or without a leading '#'; anything shorter is black.</summary>
        public static Color HexToColor(string hex) {
            hex = (hex ?? "").TrimStart('#');
            if (hex.Length < 6) return Color.Black;
            return new Color(byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber), byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber));
        }

        public static void PushRandom(int seed) {
            random_stack.Push(Random);
            Random = new Random(seed);
        }

        public static void PopRandom() => Random = random_stack.Pop();

        public static T Choose<T>(this Random random, params T[] choices) => choices[random.Next(choices.Length)];
        public static float NextFloat(this Random random) => (float)random.NextDouble();
        public static float NextFloat(this Random random, float max) => random.NextFloat() * max;
    }
}
