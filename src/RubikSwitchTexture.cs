/*
 * Shows a texture only while the Talk button is held, or only while it is released when inverted
 * is set. Update recomputes Visible every frame, and Render draws the texture centered on the
 * entity.
 */
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
	[Celeste.Mod.Entities.CustomEntity("EllaFen/RubikSwitchTexture")]
	class RubikSwitchTexture : Entity {
		private Level level;
		private VirtualButton button;
		private MTexture texture;
		private bool saved_check;
		private bool is_inverted;
		public RubikSwitchTexture(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.button = Celeste.Input.Talk;
			this.texture = GFX.Game[data.Attr("texture", "")];
			this.is_inverted = data.Bool("inverted", false);
		}
		public override void Added(Scene scene) {
			base.Added(scene);
			this.level = scene as Level;
		}
		public override void Update() {
			base.Update();
			// XOR with is_inverted flips the result: held and inverted gives false.
			this.saved_check = this.button.Check ^ this.is_inverted;
			this.Visible = this.saved_check;
		}
		public override void Render() {
			base.Render();
			this.texture.DrawCentered(this.Center);
		}
	}
}
