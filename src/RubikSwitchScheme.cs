/*
 * Switches the dash control scheme with the Talk button. Pressing it loads one scheme and
 * releasing it loads another, both named in the map data. Update calls
 * DashController.TryLoadScheme only when the held state differs from the previous frame. Render
 * draws the button prompt next to the current scheme's name, faded while the button is up.
 */
using System;
using Microsoft.Xna.Framework;
using Monocle;
using Microsoft.Xna.Framework.Graphics;
using Celeste;
using Celeste.Mod.Entities;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/RubikSwitchScheme")]
	class RubikSwitchScheme : Entity {
		private Level level;
		private VirtualButton button;
		private RubikCube cube;
		private RCMEnum_ControlScheme scheme_pressed;
		private RCMEnum_ControlScheme scheme_released;
		private Color color_text;
		private Color color_stroke;
		private float size;
		private bool saved_check;
		public RubikSwitchScheme(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.Tag = Tags.HUD;
			this.button = Celeste.Input.Talk;
			this.color_text = Color.White;
			this.color_stroke = Color.Black;
			this.size = data.Float("size", 0.7f);
			// Both names go through Enum.Parse, which throws if an attribute is empty or names no
			// scheme.
			this.scheme_pressed = (RCMEnum_ControlScheme)Enum.Parse(typeof(RCMEnum_ControlScheme), data.Attr("whenPressed", ""));
			this.scheme_released = (RCMEnum_ControlScheme)Enum.Parse(typeof(RCMEnum_ControlScheme), data.Attr("whenReleased", ""));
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
			// saved_check starts false, so nothing loads until the button is first held. After
			// that, each press and each release loads exactly once.
			if(this.saved_check != this.button.Check) {
				this.saved_check = this.button.Check;
				DashController.TryLoadScheme(this.level, this.saved_check ? this.scheme_pressed : this.scheme_released);
			}
		}
		public override void Render() {
			base.Render();
			// Without a cube, the NONE direction text is shown instead of a scheme name.
			string text = this.cube == null ? Dialog.Get("EVIDENCE02_RCM_CUBEDIRECTION_NONE") : DashController.GetCurrentScheme().GetSchemeName;
			float alpha = this.saved_check ? 1.0f : 0.3f;
			float scale = this.saved_check ? 1.0f : 0.8f;
			Vector2 pos = Methods.CoordsToHUD(this.level, this.Position);
			Celeste.Input.GuiButton(this.button, Input.PrefixMode.Attached, "controls/keyboard/oemquestion").DrawCentered(pos, Color.White*alpha, this.size*scale);
			ActiveFont.DrawOutline(text, pos + new Vector2(40.0f, 0.0f), new Vector2(0.0f, 0.5f), new Vector2(this.size), this.color_text*alpha, 2.0f, this.color_stroke*alpha);
		}
	}
}
