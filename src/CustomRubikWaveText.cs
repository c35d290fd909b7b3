/*
 * Shows text centred 24 px above the player. After a 0.7 s delay, a two-letter highlight steps
 * along it on each 0.06 s tick, then restarts. After ttl seconds the text fades over 0.4 s and
 * removes itself, and it is removed earlier if the player is null or dead.
 */
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
	class CustomRubikWaveText : Entity {
		private Player player;
		
		private Vector2 text_offset;
		
		private CustomTimer timer;

		private Color clr_normal;
		
		private Color[] mass_color_wave;
		
		private string text;
		
		private int id_symbol;
		
		private float delay;
		
		private float ttl;
		
		private float alpha;

		public CustomRubikWaveText(Player player, string text, float ttl = 7.0f) {
			this.player = player;

			text_offset = new Vector2(-(CustomTextController.GetTextLength(text) / 2), 0f);
			clr_normal = Color.White;
			mass_color_wave = new Color[5];
			mass_color_wave[0] = Calc.HexToColor("FF0000");
			mass_color_wave[1] = Calc.HexToColor("FF8800");
			mass_color_wave[2] = Calc.HexToColor("FFFF00");
			mass_color_wave[3] = Calc.HexToColor("00FF00");
			mass_color_wave[4] = Calc.HexToColor("0000FF");
			
			this.text = text;
			timer = new CustomTimer(0.06f);
			this.ttl = ttl;
			alpha = 1f;

			Depth = -9999999;
			
			Restart();
		}

		private void Restart() {
			// Starting at -3 makes the highlight enter from before the first letter. It restarts
			// once it passes the last letter.
			id_symbol = -3;
			delay = 0.7f;
		}
		
		public override void Update() {
			base.Update();

			if (delay > 0f) delay -= Engine.DeltaTime;
			else if (timer.Tick() && ++id_symbol >= text.Length + 1) Restart();

			if (player == null || player.Dead) RemoveSelf();
			
			if (ttl > 0.0) ttl -= Engine.DeltaTime;
			else if (alpha > 0.0) alpha -= Engine.DeltaTime / 0.4f;
			else RemoveSelf();
		}

		public override void Render() {
			base.Render();

			Vector2 pos = player.Center + new Vector2(0f, -24f) + text_offset;
			Vector2 jiggle = Vector2.Zero;

			for (int i = 0; i < text.Length; ++i) {
				// The letter before id_symbol is raised 1 px and the letter at id_symbol is
				// lowered 1 px. Both take their wave colour from their index modulo 5.
				if (i == id_symbol - 1) jiggle = new Vector2(0f, -1f);
				else if (i == id_symbol) jiggle = new Vector2(0f, 1f);
				else jiggle = Vector2.Zero;

				CustomTextController.DrawText(text[i].ToString(), pos + jiggle, (i == id_symbol - 1 || i == id_symbol ? mass_color_wave[i % mass_color_wave.Length] : clr_normal) * alpha);
				// Each letter advances by its own width plus 1 px.
				pos.X += CustomTextController.GetTextLength(text[i].ToString()) + 1;
			}
		}
	}
}
