/*
 * Draws a tinted rectangle with an optional centred texture, but only when the session's CubeInfo
 * holds cube_id marked solved. Otherwise the entity removes itself in Awake, so solving the cube
 * later shows nothing until the room reloads.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/CustomRubikSolvedSignal")]
	class CustomRubikSolvedSignal : Entity {
		private MTexture texture;
		
		private Vector2 texture_center;

		private Rectangle rect;
		
		private Color color;
		
		private string cube_id;
		
		public CustomRubikSolvedSignal(EntityData data, Vector2 offset) : base(data.Position + offset) {
			rect = new Rectangle((int)Position.X, (int)Position.Y, data.Width, data.Height);
			// Opacity scales the whole colour, alpha included.
			color = Calc.HexToColor(data.Attr("color", "000000")) * data.Float("opacity", 0.6f);

			string texture_path = data.Attr("texture", "");
			if (texture_path != "") {
				texture = GFX.Game[texture_path];
				// The centre is stored only when a texture is given, and Render draws nothing
				// extra when the texture is null.
				texture_center = Position + new Vector2(data.Width / 2, data.Height / 2);
			}

			cube_id = data.Attr("cubeID", "");
			Depth = data.Int("depth");
		}
		
		public override void Awake(Scene scene) {
			base.Awake(scene);

			if (!EllaFenModule.Instance.Session.CubeInfo.ContainsKey(cube_id) || !EllaFenModule.Instance.Session.CubeInfo[cube_id].isCubeSolved) RemoveSelf();
		}
		
		public override void Render() {
			base.Render();

			Draw.Rect(rect, color);

			if (texture != null) texture.DrawCentered(texture_center);
		}
	}
}
