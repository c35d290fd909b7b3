/*
 * Fills the entity's rectangle with a grid of 8 px cells, each drawn as a 6x6 square in one of six
 * configured face colours picked at random. The grid is built once in Added and skipped cells stay
 * null, so Render draws only the cells that were created. Visibility depends on the "appear"
 * setting and on whether the golden strawberry is held.
 */
using Monocle;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using System;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/CustomRubikBackground")]
	class CustomRubikBackground : Entity {
		private Color[] mass_colors;

		private CustomRubikBackgroundPixel[,] mass_pixels;

		private int w;

		private int h;

		private float alpha;

		private string appear;

		public CustomRubikBackground(EntityData data, Vector2 offset) : base(data.Position + offset) {
			// Only whole 8 px cells count, so a width of 20 gives 2 columns and the leftover 4 px
			// stays empty.
			w = data.Width / 8;
			h = data.Height / 8;

			Depth = data.Int("depth");
			alpha = data.Float("alpha", 0.2f);
			appear = data.Attr("appear", "All the time");

			mass_colors = new Color[6];
			mass_colors[0] = Calc.HexToColor(data.Attr("colorUp", "FFFFFF"));
			mass_colors[1] = Calc.HexToColor(data.Attr("colorDown", "FFFF00"));
			mass_colors[2] = Calc.HexToColor(data.Attr("colorLeft", "FF8800"));
			mass_colors[3] = Calc.HexToColor(data.Attr("colorRight", "FF0000"));
			mass_colors[4] = Calc.HexToColor(data.Attr("colorFront", "00FF00"));
			mass_colors[5] = Calc.HexToColor(data.Attr("colorBack", "0000FF"));
		}

		public override void Added(Scene scene) {
			base.Added(scene);

			Level level = scene as Level;

			// This runs once here, so visibility follows the golden state at the moment the entity
			// is added.
			UpdateGolden(level);

			mass_pixels = new CustomRubikBackgroundPixel[w, h];
			for (int i = 0; i < w; ++i) {  
				for (int j = 0; j < h; ++j) {
					Vector2 pos1 = Position + new Vector2(8f * i + 4f, 8f * j + 4f);
					// A cell is tested at its centre (offset 4); a cell inside a Solid stays null
					// and Render skips it.
					if (level.CollideCheck<Solid>(pos1)) continue;

					// A 1 px inset inside the 8 px cell leaves a 6x6 square with gaps around it.
					// The colour is scaled by alpha times a random 0.8 to 1.2, so alpha 0.2 gives
					// 0.16 to 0.24.
					mass_pixels[i, j] = new CustomRubikBackgroundPixel(Position + new Vector2(8f * i + 1f, 8f * j + 1f), Calc.Choose(Calc.Random, mass_colors) * (alpha * (0.8f + Calc.Random.NextFloat() * 0.4f)));
				}
			}
		}

		public override void Render() {
			base.Render();

			foreach (CustomRubikBackgroundPixel pixel in mass_pixels) {
				if (pixel != null) pixel.Render();
			}
		}

		public void UpdateGolden(Level level) {
			// "Golden only" shows the entity only while the golden is held, "Not golden only" only
			// while it is not, and any other value always shows it.
			Visible = (appear != "Golden only" || level.Session.GrabbedGolden) && (appear != "Not golden only" || !level.Session.GrabbedGolden);
		}

		private class CustomRubikBackgroundPixel {
			private Vector2 pos;

			private Color color;

			private bool is_using;
			
			public CustomRubikBackgroundPixel(Vector2 pos, Color color) {
				this.pos = pos;
				this.color = color;

                is_using = false;
			}
			
			public void Render() {
				Draw.Rect(pos, 6f, 6f, color);
			}
		}
	}
}
