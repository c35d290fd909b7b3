/*
 * Shows the session's point total as digit textures in a fixed number of slots, right-aligned and
 * drawn left to right, spacing pixels apart. The total is read once, when the entity is built.
 */
using Celeste.Mod.Entities;
using Monocle;
using Celeste.Mod.EllaFen.Settings;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/CustomRubikPointsDisplay")]
	class CustomRubikPointsDisplay : Entity {
		private MTexture[] mass_textures;
		
		private Color color_text;
		
		private int w;
		
		private int h;

		private int length;

		private int spacing;
		
		public CustomRubikPointsDisplay(EntityData data, Vector2 offset) : base(data.Position + offset) {
			w = data.Width;
			h = data.Height;

			length = data.Int("digits", 7);
			spacing = data.Int("spacing", 6);

			color_text = Calc.HexToColor(data.Attr("colorText", "FFFFFF"));
			mass_textures = new MTexture[length];

			int points = EllaFenModule.Instance.Session.Points;
			// Slots fill from the right. For 305 with 7 slots, slot 6 gets num05, slot 5 gets
			// num00 and slot 4 gets num03. The loop stops at 0, so the leading slots stay null and
			// are not drawn. Digits beyond the slot count are dropped.
			for (int i = 0; i < length; i++) {
				mass_textures[length - i - 1] = GFX.Game["Evidence02/objects_cubes/display/num" + (points % 10).ToString("00")];
				points = points / 10;
				if (points == 0) break;
			}

			Depth = data.Int("depth");
		}

		public override void Awake(Scene scene) {
			base.Awake(scene);
			
			(scene as Level).StayBehindPlayer(this);
		}

		public override void Render() {
			base.Render();

			Vector2 pos = Position;
			for (int i = 0; i < length; ++i) {
				if (mass_textures[i] != null) mass_textures[i].Draw(pos, Vector2.Zero, color_text);
				pos.X += spacing;
			}
		}
	}
}
