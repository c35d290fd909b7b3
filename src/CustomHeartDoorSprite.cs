using Monocle;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace Celeste.Mod.EllaFen {
	/// <summary>
	/// A pixel icon drawn with 1 px rects. The first cnt_fill pixels, in list order, use the fill
	/// colour. The offset moves it down, and it hides once the offset reaches offset_max.
	/// </summary>
	class CustomHeartDoorSprite {
		private Vector2[] mass_pixels;

		private Vector2 start;

		private Vector2 pos;

		private Color color_fill;

		private Color color_empty;

		private float offset;

		private float offset_max;

		private int cnt_fill;

		public CustomHeartDoorSprite(Vector2 pos, string list_pixels, Color color_fill, Color color_empty, float offset_max) {
			this.color_fill = color_fill;
			this.color_empty = color_empty;

			start = pos;
			this.pos = pos;

			offset = 0f;
			this.offset_max = offset_max;

			string[] mass_dots = list_pixels.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			mass_pixels = new Vector2[mass_dots.Length];
			for (int i = 0; i < mass_dots.Length; ++i) {
				string dot = mass_dots[i];
				if (dot.Contains(',')) {
					int id_comma = dot.IndexOf(',');
					mass_pixels[i] = new Vector2(int.Parse(dot.Substring(0, id_comma)), int.Parse(dot.Substring(id_comma + 1)));
				} else mass_pixels[i] = new Vector2(dot[0] - '0', dot[1] - '0');
			}
		}

		public void SetOffset(float offset) {
			this.offset = offset;
			pos = start + new Vector2(0f, offset);
		}

		public void AddOffset(float add) {
			SetOffset(offset + add);
		}

		public void SetCountFill(float koef) {
			// Truncates. Half of 50 pixels fills 25.
			cnt_fill = (int)(koef * mass_pixels.Length);
		}

		public void Render() {
			if (offset < offset_max) {
				for (int i = 0; i < mass_pixels.Length; ++i) Draw.Rect(pos + mass_pixels[i], 1f, 1f, i < cnt_fill ? color_fill : color_empty);
			}
		}
	}
}
