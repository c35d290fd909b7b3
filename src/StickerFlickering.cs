/*
 * Builds a cycle of shades of one color whose brightness swings by up to 10% along a sine curve,
 * with channels capped at 255. Update steps through the cycle whenever the timer's Tick reports
 * true, wrapping back to the start. Each instance starts at a random shade and gets a random timer
 * interval between 0.02 and 0.12.
 */
using System;

using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.EllaFen
{
    class StickerFlickering
    {
        private CustomTimer timer;
        private Color[] mass_colors;
        private int id;

        public StickerFlickering(Color color, int length)
        {
            id = Calc.Random.Next(0, length);
            timer = new CustomTimer(0.02f + Calc.NextFloat(Calc.Random, 0.10f), 0.0f);
            mass_colors = new Color[length];

            for (int i = 0; i < length; i++)
            {
                // Shade i is scaled by 1 + 0.1·sin(2πi/length). For length 4 and R = 200 the
                // shades are 200, 220, 200 and 180.
                float koef = 1.0f + 0.10f * (float)Math.Sin(2 * i * Math.PI / length);
                int r = Math.Min(255, (int)(koef * color.R));
                int g = Math.Min(255, (int)(koef * color.G));
                int b = Math.Min(255, (int)(koef * color.B));

                mass_colors[i] = Color.FromNonPremultiplied(r, g, b, 255);
            }
        }


        public void Update()
        {
            if (timer.Tick() && ++id >= mass_colors.Length)
                id = 0;
        }


        public Color GetCurrentColor()
        {
            return mass_colors[id];
        }
    }
}
