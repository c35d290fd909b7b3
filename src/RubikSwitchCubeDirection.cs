/*
 * Shows a HUD prompt for the Talk button and drives the first RubikCube's isRotateClockwise flag
 * from it. While the button is held the flag is cleared, and when released it is set. Update
 * writes the flag every frame and stores the button state, which Render then uses to fade and
 * shrink the prompt.
 */
using Microsoft.Xna.Framework;
using Monocle;
using Microsoft.Xna.Framework.Graphics;
using Celeste;
using Celeste.Mod.Entities;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/RubikSwitchCubeDirection")]
	class RubikSwitchCubeDirection : Entity {
		private Level level;
		private VirtualButton button;
		private RubikCube cube;
		private Color color_text;
		private Color color_stroke;
		private float size;
		private bool saved_check;
		public RubikSwitchCubeDirection(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.Tag = Tags.HUD;
			this.button = Celeste.Input.Talk;
			this.color_text = Color.White;
			this.color_stroke = Color.Black;
			this.size = data.Float("size", 0.7f);
		}
		public override void Added(Scene scene) {
			base.Added(scene);
			this.level = scene as Level;
		}
		public override void Awake(Scene scene) {
			base.Awake(scene);
			this.cube = (scene as Level).Entities.FindFirst<RubikCube>();
		}

		public override void Update() {
			base.Update();
			this.saved_check = this.button.Check;
			if(this.cube != null)
				this.cube.isRotateClockwise = !this.saved_check;
		}
		public override void Render() {
			base.Render();
			// The dialog key ends in NONE without a cube, and otherwise in CLOCKWISE or OTHERWISE,
			// following the cube's current flag.
			string text = Dialog.Get("EVIDENCE02_RCM_CUBEDIRECTION_"+(this.cube == null ? "NONE" : this.cube.isRotateClockwise ? "CLOCKWISE" : "OTHERWISE"));
			// When held, the prompt is drawn at full opacity and scale; when released, at 0.3
			// alpha and 0.8 scale.
			float alpha = this.saved_check ? 1.0f : 0.3f;
			float scale = this.saved_check ? 1.0f : 0.8f;
			Vector2 pos = Methods.CoordsToHUD(this.level, this.Position);
			Celeste.Input.GuiButton(this.button, Input.PrefixMode.Attached, "controls/keyboard/oemquestion").DrawCentered(pos, Color.White*alpha, this.size*scale);
			// The text starts 40 HUD pixels right of the icon, left-justified and vertically
			// centered on it.
			ActiveFont.DrawOutline(text, pos + new Vector2(40.0f, 0.0f), new Vector2(0.0f, 0.5f), new Vector2(this.size), this.color_text*alpha, 2.0f, this.color_stroke*alpha);
		}
	}
}
