using Monocle;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System;

namespace Celeste.Mod.EllaFen {
	[Celeste.Mod.Entities.CustomEntity("EllaFen/RubikDisplayMove")]
	class RubikDisplayMove : Entity {
		private RubikCube cube;
		private MTexture texture;
		private Color color_text_moves;
		private Color color_text_unreg;
		private Color color_text_title;
		private Dictionary<RCMEnum_CubeState, string> dict_cube_texts;
		private int w;
		private int h;
		private Vector2 pos_title;
		private int row_max;
		private int columns;
		private int colX;
		private int colY;
		private int colDX;
		private int colDY;
		public RubikDisplayMove(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.w = data.Width;
			this.h = data.Height;
			this.texture = GFX.Game[data.Attr("texture", "")];
			this.color_text_title = Calc.HexToColor(data.Attr("colorTextTitle", "00FF11"));
			this.color_text_moves = Calc.HexToColor(data.Attr("colorTextMoves", "00FF11"));
			this.color_text_unreg = Calc.HexToColor(data.Attr("colorTextMovesUnreg", "E5000B"));
			this.columns = data.Int("columns", 0);
			this.colX = data.Int("colX", 0);
			this.colY = data.Int("colY", 0);
			this.colDX = data.Int("colDX", 0);
			this.colDY = data.Int("colDY", 0);
			this.pos_title = this.Position + new Vector2(this.w/2, data.Int("titleY", 0));
			// This is the number of text rows that fit below colY. For example, h 100, colY 20,
			// margin 12 and colDY 8 give 68/8 = 8. With colDY zero every row fits.
			this.row_max = this.colDY == 0 ? int.MaxValue : (this.h - this.colY - data.Int("bottomMargin", 12))/this.colDY;
		}
		public override void Awake(Scene scene) {
			base.Awake(scene);
			this.cube = (scene as Level).Entities.FindFirst<RubikCube>();
			Methods.StayBehindPlayer(scene as Level, this);
			this.dict_cube_texts = new Dictionary<RCMEnum_CubeState, string>();
			foreach (RCMEnum_CubeState state in Enum.GetValues(typeof(RCMEnum_CubeState)))
			{
				string dialog_id = "EVIDENCE02_RCM_DISPLAYMOVES_" + state.ToString().ToUpper();
				// Panels narrower than 88 use the "_SHORT" text, but only when that dialog entry
				// exists.
				if (this.w < 88 && Dialog.Has(dialog_id + "_SHORT"))
					dialog_id += "_SHORT";
				this.dict_cube_texts[state] = Dialog.Get(dialog_id);
			}
		}
		public override void Render()
		{
			base.Render();
			this.texture.Draw(this.Position);
			if(this.cube == null) return;
			string txt = this.dict_cube_texts[this.cube.GetState].Replace("::PERC::", this.cube.GetStatePercentage.ToString()).Replace("::MOVES::", this.cube.GetJournalManual.GetCountMoves.ToString());
			if(txt != "") {
				int text_length = CustomTextController.GetTextLength(txt);
				CustomTextController.DrawText(txt, this.pos_title - new Vector2(text_length/2, 0), this.color_text_title);
			}
			if(this.cube.GetState == RCMEnum_CubeState.Normal || this.cube.GetState == RCMEnum_CubeState.Solved) {
				bool is_rows_skipped = false;
				int column = 0;
				int row = 0;
				// last_row is the row index of the last move. For example, 10 moves in 3 columns
				// give (10-1)/3 = 3. Below one column, the loop below puts each move on its own row.
				int last_row = (this.cube.GetJournalManual.GetListMoves.Count - 1)/Math.Max(1, this.columns);
				if(last_row > this.row_max) {
					// When the rows exceed row_max, row starts negative so the oldest rows are
					// skipped and the newest stay visible. For example, last_row 5 and row_max 3
					// start row at -2.
					row -= last_row - this.row_max;
					is_rows_skipped = true;
				}
				foreach(JournalMove mv in this.cube.GetJournalManual.GetListMoves) {
					if(row >= 0) {
						// The first cell actually drawn becomes "..." to mark the skipped moves.
						// The flag is then cleared, so this happens only once.
						string str = is_rows_skipped ? "..." : mv.Description;
						Vector2 pos = this.Position + new Vector2(this.colX + column*this.colDX, this.colY + row*this.colDY);
						Color col = mv.isRegisteredInJournal ? this.color_text_moves : this.color_text_unreg;
						CustomTextController.DrawText(str, pos, col);
						is_rows_skipped = false;
					}
					if(++column >= this.columns) {
						column = 0;
						row++;
					}
				}
			}
		}
	}
}
