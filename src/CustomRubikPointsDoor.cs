/*
 * Builds a door from two Solid halves and a points counter. The counter rises while the player
 * stands in a 24 px strip beside the door and drains when they leave. Once the counter reaches the
 * required total, a session flag is set and a coroutine flashes the screen, emits particles and
 * shrinks both halves to 8 px. When the door loads again with that flag set, it opens at once.
 * Each CustomHeartDoorSprite stands for sprite_points points and fills as the counter rises. The
 * solids are created in Awake, so UpdateGolden and OpenInstantly depend on Awake having run.
 */
using Celeste.Mod.Entities;
using Monocle;
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/CustomRubikPointsDoor")]
	class CustomRubikPointsDoor : Entity {
		private Level level;
		
		private Player player;
		
		private Solid solidTop;
		
		private Solid solidBottom;

		private Rectangle rect_draw;
		
		/// <summary>
		/// This is the strip the player must overlap for the counter to rise, set just outside the
		/// left or right edge.
		/// </summary>
		private Rectangle rect_open;
		
		private MTexture texture_mist;
		
		private MTexture texture_edge;
		
		private MTexture texture_top;

		private CustomTimer timer_points;

		private CustomTimer timer_close;
		
		private Vector2 pos_text;
		
		private Vector2 pos_points;

		/// <summary>
		/// This is the animated counter, kept between 0 and the session points.
		/// </summary>
		private int points_show;
		
		private int points_required;
		
		private int points_current;

		private int length_points;
		
		private int speed_open;
		
		private int speed_close;
		
		private string appear;

		private string flag;

		private Color color;
		
		private CustomHeartDoorSprite[] mass_sprites;

		private int id;
		
		private int w;
		
		private int h;

		private int rows;

		private int sprite_size;

		private int sprite_points;

		private float edge_shift;
		
		private float flashbang_alpha;
		
		/// <summary>
		/// This is the current height of each half. It starts at half the door and shrinks to 8 px
		/// when the door opens.
		/// </summary>
		private float height;
		
		private float mist_x;
		
		private float mist_y;
		
		private bool is_opened;
		
		/// <summary>
		/// is_opened switches Render to two separate halves and stops filling. This flag is set
		/// later in the coroutine and switches the edge drawing.
		/// </summary>
		private bool is_opened_visual;

		public CustomRubikPointsDoor(EntityData data, Vector2 offset) : base(data.Position + offset) {
			id = data.ID;
			w = data.Width;
			h = data.Height;
			color = Calc.HexToColor(data.Attr("color"));

			timer_points = new CustomTimer(data.Float("delay", 0.03f));
			timer_close = new CustomTimer(data.Float("delayClose", 0.01f));

			points_required = data.Int("requires");
			points_current = EllaFenModule.Instance.Session.Points;
			
			points_show = 0;
			// This is the digit count of the required total, used to zero-pad the shown count, so
			// requiring 250 shows "007/250".
			length_points = (points_required).ToString().Length;

			sprite_points = data.Int("spritePoints", 100);
			speed_open = data.Int("speedOpen", 2);
			speed_close = data.Int("speedClose", 3);

			appear = data.Attr("appear", "All the time");

			texture_mist = GFX.Game["objects/heartdoor/mist"];
			texture_edge = GFX.Game["objects/heartdoor/edge"];
			texture_top = GFX.Game["objects/heartdoor/top"];

			height = h / 2;

			rect_draw = new Rectangle((int)Position.X, (int)Position.Y, w, h);
			// "LeftToRight" puts the strip 24 px left of the door, and any other value puts it
			// just past the right edge.
			rect_open = new Rectangle((int)Position.X + (data.Attr("direction", "LeftToRight") == "LeftToRight" ? -24 : w), (int)Position.Y, 24, h);

			Color fillColor = Calc.HexToColor(data.Attr("colorSpriteFill", "0037FF"));
			Color emptyColor = Calc.HexToColor(data.Attr("colorSpriteEmpty", "91A5FF"));
			string spriteShape = data.Attr("sprite", "Spiral");
			// An unknown shape name gives an empty list, so the sprites have no pixels.
			string list_dots = spriteShape == "Spiral" ? SPRITE_SPIRAL : (spriteShape == "Heart full" ? SPRITE_HEART_FULL : (spriteShape == "Heart empty" ? SPRITE_HEART_EMPTY : (spriteShape == "Heart big" ? SPRITE_HEART_BIG : (spriteShape == "Strawberry" ? SPRITE_STRAWBERRY : ""))));

			int columns = data.Int("columns", 2);
			
			// Integer division gives no sprite for a remainder, so 250 required with 100 per
			// sprite gives 2 sprites.
			int cnt = points_required / sprite_points;
			int spritesDY = data.Int("spritesDY", 0);
			int textDY = data.Int("textDY", 8);

			sprite_size = data.Int("spriteSize", 12);

			// This splits the sprites into rows of at most `columns`, so 5 sprites in 2 columns
			// give row lengths [2,2,1].
			List<int> row_lengths = new List<int>();
			int left = cnt;
			while (left > 0) {
				int x = left > columns ? columns : left;
				row_lengths.Add(x);

				left -= x;
			}
			
			int row = 0;
			int column = 0;
			mass_sprites = new CustomHeartDoorSprite[cnt];
			for (int i = 0; i < mass_sprites.Length; ++i) {
				// Each row is centred, so a row of 2 at size 12 sits at -12 and 0 from the middle
				// and a single sprite at -6. The last argument makes a sprite hide once it has
				// moved down to about half a sprite size above the door's bottom.
				mass_sprites[i] = new CustomHeartDoorSprite(new Vector2((int)Position.X + w / 2 + sprite_size * (column - 0.5f * row_lengths[row]), (int)Position.Y + h / 2 + sprite_size * row + textDY + spritesDY), list_dots, fillColor, emptyColor, -textDY - spritesDY - sprite_size / 2 + h / 2 - Math.Abs(sprite_size * row));
				
				if (++column >= columns) {
					row++;
					column = 0;
				}
			}

			// Both lines are centred. The count's width is measured as "/" plus twice the padded
			// digit count in zeros.
			pos_text = Position + new Vector2(w / 2 - CustomTextController.GetTextLength("POINTS") / 2, h / 2 - 4 - textDY + spritesDY);
			pos_points = Position + new Vector2(w / 2 - CustomTextController.GetTextLength("/" + new String('0', 2 * length_points)) / 2, h / 2 + 4 - textDY + spritesDY);
		}

		/// <summary>
		/// The solids are added or removed only when visibility changes, so they exist in the level
		/// only while the door is shown.
		/// </summary>
		public void UpdateGolden(Level level) {
			bool allowed = (appear != "Golden only" || level.Session.GrabbedGolden) && (appear != "Not golden only" || !level.Session.GrabbedGolden);
			bool was = Visible;
			
			if (allowed && !was) {
				level.Add(solidTop);
				level.Add(solidBottom);
			} else if (!allowed && was) {
				level.Remove(solidTop);
				level.Remove(solidBottom);
			}
			
			Visible = allowed;
			Active = allowed;
		}

		public override void Awake(Scene scene) {
			base.Awake(scene);
			level = scene as Level;
			player = level.Tracker.GetEntity<Player>();

			solidTop = new Solid(Position, w, height, true);
			solidBottom = new Solid(Position + new Vector2(0f, h - height), w, height, true);
			
			// Starting hidden makes "was" false, so the first UpdateGolden call adds the solids
			// when the door is allowed.
			Visible = Active = false;
			UpdateGolden(level);

			// The flag includes the entity ID, so each door remembers its own opening.
			flag = "EllaFen_CustomRubikPointsDoorOpened_" + id;
			if (level.Session.GetFlag(flag)) OpenInstantly();
		}

		public override void Update() {
			base.Update();

			// The mist scrolls at 17 and 29 px/s and wraps at 160, keeping the subtexture offset
			// in range.
			mist_x += Engine.DeltaTime * 17f;
			mist_y += Engine.DeltaTime * 29f;
			if (mist_x >= 160.0) mist_x -= 160f;
			if (mist_y >= 160.0) mist_y -= 160f;
			
			if (!is_opened) {
				// The edge pattern scrolls 12 px/s and wraps every 8 px, one edge tile's height.
				edge_shift += 12f * Engine.DeltaTime;
				if (edge_shift >= 8.0) edge_shift -= 8f;
			}

			if (!is_opened && player != null && !player.Dead) {
				// Each timer tick adds up to speed_open points, capped at the session points, and
				// plays a sound on every multiple of 10.
				if (points_show < points_current && player.CollideRect(rect_open) && timer_points.Tick()) {
					for (int i = 0; i < speed_open; i++) {
						if (points_show < points_current && ++points_show % 10 == 0) Audio.Play("event:/game/09_core/frontdoor_heartfill");
					}
					UpdateSprites();

					// This is reached only if the session points cover the requirement. Otherwise
					// the counter stops at the session points.
					if (points_show >= points_required) {
						is_opened = true;
						// The clamp matters because session points above the requirement let one
						// multi-step tick pass it.
						points_show = points_required;

						level.Session.SetFlag(flag);
						Audio.Play("event:/game/09_core/frontdoor_unlock");
						Add(new Coroutine(CoroutineTryOpen(), true));
					}
				} else if (points_show > 0 && !player.CollideRect(rect_open) && timer_close.Tick()) {
					points_show -= speed_close;
					if (points_show < 0) points_show = 0;
					UpdateSprites();
				}
			}
		}

		private void UpdateSprites() {
			// Each sprite takes the remaining share clamped to 0..1. For 150 points at 100 per
			// sprite, the first sprite is full, the second half full and the third empty.
			float x = 1f * points_show / sprite_points;
			foreach (CustomHeartDoorSprite sprite in mass_sprites) {
				if (x >= 1f) sprite.SetCountFill(1f);
				else if (x <= 0f) sprite.SetCountFill(0f);
				else sprite.SetCountFill(x);
				x--;
			}
		}

		private IEnumerator CoroutineTryOpen() {
			// In a Monocle coroutine, yielding a float waits that many seconds.
			yield return 0.6f;

			Audio.Play("event:/game/09_core/frontdoor_unlock");
			foreach (CustomHeartDoorSprite sprite in mass_sprites) {
				sprite.SetOffset(8f);
			}
			is_opened_visual = true;

			// The lowest depth draws the door and flash above other entities.
			Depth = -9999999;
			// The flash rises to 0.6 at 5 per second, then falls at 2 per second.
			while (flashbang_alpha < 0.6f) {
				flashbang_alpha += 5f * Engine.DeltaTime;
				yield return null;
			}

			while (flashbang_alpha > 0.0f) {
				flashbang_alpha -= 2f * Engine.DeltaTime;
				yield return null;
			}

			yield return 0.6f;

			// This emits a shimmer and slice particle every 2 px across ±1440 px at the door's
			// mid-height.
			for (int i = -1440; i <= 1440; i += 2) {
				level.ParticlesFG.Emit(HeartGemDoor.P_Shimmer, Position + new Vector2(i, h / 2));
				level.ParticlesFG.Emit(HeartGemDoor.P_Slice, Position + new Vector2(i, h / 2));
			}

			// Both halves shrink at 120 px/s while the sprites slide down at the same rate until
			// their offset_max hides them.
			while (height > 8f) {
				height -= 120f * Engine.DeltaTime;
				
				foreach (CustomHeartDoorSprite sprite in mass_sprites) sprite.AddOffset(120f * Engine.DeltaTime);

				solidTop.Collider.Height = height;
				solidBottom.Collider.Height = height;
				// The bottom solid moves so its lower edge stays at the door's bottom.
				solidBottom.Y = Position.Y + h - height;

				yield return null;
			}
			// Snaps to exactly 8 after the last frame overshoots, solids included.
			height = 8f;
			solidTop.Collider.Height = height;
			solidBottom.Collider.Height = height;
			solidBottom.Y = Position.Y + h - height;

			is_opened = true;
		}

		private void OpenInstantly() {
			is_opened = true;
			is_opened_visual = true;

			edge_shift = 0f;
			height = 8f;

			Depth = -9999999;
			
			level.Session.SetFlag(flag);

			solidTop.Collider.Height = height;
			solidBottom.Collider.Height = height;
			solidBottom.Y = Position.Y + h - height;

			// The maximum offset passes any offset_max, so every sprite is hidden.
			foreach (var sprite in mass_sprites) sprite.SetOffset(int.MaxValue);
		}

		public override void Render() {
			if (!is_opened) {
				Draw.Rect(rect_draw, color);
				texture_mist.GetSubtexture((int)mist_x, (int)mist_y, w, h).Draw(Position);
			} else {
				// Once open, only the top and bottom strips of the current height are filled and
				// misted.
				Draw.Rect(new Rectangle((int)Position.X, (int)Position.Y, w, (int)height), color);
				Draw.Rect(new Rectangle((int)Position.X, (int)Position.Y + h - (int)height, w, (int)height), color);

				MTexture texture = texture_mist.GetSubtexture((int)mist_x, (int)mist_y, w, (int)height);
				texture.Draw(Position);
				texture.Draw(Position + new Vector2(0f, h - height));
			}

			if (!is_opened_visual) {
				// Starting at -1 lets a tile cover the top while edge_shift scrolls it in. Steps
				// of 8 px up to height/4 span the full door, with the left edge mirrored and the
				// right edge scrolling the other way.
				for (int y = -1; y < height / 4f; ++y) {
					texture_edge.Draw(Position + new Vector2(8f, edge_shift + 8 * y), Vector2.Zero, Color.White, new Vector2(-1f, 1f));
					texture_edge.Draw(Position + new Vector2(w - 8, 8f - edge_shift + 8 * y));
				}
			} else {
				Color color = Color.White * 0.7f;

				// After the visual opening, the edges are drawn at 70 % from the top down and from
				// the bottom up, one tile per 8 px of each half.
				for (int y = 0; y < height / 8f; ++y) {
					// left
					texture_edge.Draw(Position + new Vector2(8f, 8 * y), Vector2.Zero, color, new Vector2(-1f, 1f));
					texture_edge.Draw(Position + new Vector2(8f, h - 8 * y - 8), Vector2.Zero, color, new Vector2(-1f, 1f));
					
					// right
					texture_edge.Draw(Position + new Vector2(w - 8, 8 * y), Vector2.Zero, color);
					texture_edge.Draw(Position + new Vector2(w - 8, h - 8 * y - 8), Vector2.Zero, color);
				}

				for (int x = 0; x < w / 8; ++x) {
					// top
					texture_top.Draw(Position + new Vector2(8 * x, height), Vector2.Zero, color, new Vector2(1f, -1f));
					
					// bottom
					texture_top.Draw(Position + new Vector2(8 * x, h - height), Vector2.Zero, color, new Vector2(1f, 1f));
				}
			}

			foreach (CustomHeartDoorSprite sprite in mass_sprites) sprite.Render();

			if (!is_opened) {
				// The counter text shows only while the door is closed.
				CustomTextController.DrawText(Dialog.Get("EVIDENCE02_RCM_MESSAGE_DOORPOINTS"), pos_text, Color.White);
				CustomTextController.DrawText(points_show.ToString(new String('0', length_points)) + "/" + points_required.ToString(), pos_points, Color.White);
			}

			if (flashbang_alpha > 0.0)
				Draw.Rect((int)Position.X - 2000, (int)Position.Y - 1000, 4000f, 2000f, color * flashbang_alpha);
		}

		/// <summary>
		/// Points are separated by ';'. A two-character entry is read as a single-digit x then y,
		/// and an "x,y" entry allows larger values. List order decides which pixels fill first.
		/// </summary>
		private static string SPRITE_SPIRAL = "00;10;20;30;40;50;60;70;80;81;82;83;84;85;86;87;77;67;57;47;37;36;35;34;44;55;65;64;63;62;52;42;32;22;12;13;14;15;16;17;18;19;29;39;49;59;69;79;89;99";
		
		private static string SPRITE_HEART_EMPTY = "21;31;42;52;61;71;82;83;84;85;76;67;58;48;37;26;15;14;13;12";
		
		private static string SPRITE_HEART_FULL = "21;31;61;71;12;22;32;42;52;62;72;82;13;23;33;43;53;63;73;83;14;24;34;44;54;64;74;84;15;25;35;45;55;65;75;85;26;36;46;56;66;76;37;47;57;67;48;58";

		private static string SPRITE_HEART_BIG = "6,2;7,2;8,2;9,2;14,2;15,2;16,2;17,2;5,3;6,3;7,3;8,3;9,3;10,3;13,3;14,3;15,3;16,3;17,3;18,3;4,4;5,4;6,4;7,4;8,4;9,4;10,4;11,4;12,4;13,4;14,4;15,4;16,4;17,4;18,4;19,4;3,5;4,5;5,5;6,5;7,5;8,5;9,5;10,5;11,5;12,5;13,5;14,5;15,5;16,5;17,5;18,5;19,5;20,5;2,6;3,6;4,6;5,6;6,6;7,6;8,6;9,6;10,6;11,6;12,6;13,6;14,6;15,6;16,6;17,6;18,6;19,6;20,6;21,6;2,7;3,7;4,7;5,7;6,7;7,7;8,7;9,7;10,7;11,7;12,7;13,7;14,7;15,7;16,7;17,7;18,7;19,7;20,7;21,7;2,8;3,8;4,8;5,8;6,8;7,8;8,8;9,8;10,8;11,8;12,8;13,8;14,8;15,8;16,8;17,8;18,8;19,8;20,8;21,8;2,9;3,9;4,9;5,9;6,9;7,9;8,9;9,9;10,9;11,9;12,9;13,9;14,9;15,9;16,9;17,9;18,9;19,9;20,9;21,9;2,10;3,10;4,10;5,10;6,10;7,10;8,10;9,10;10,10;11,10;12,10;13,10;14,10;15,10;16,10;17,10;18,10;19,10;20,10;21,10;2,11;3,11;4,11;5,11;6,11;7,11;8,11;9,11;10,11;11,11;12,11;13,11;14,11;15,11;16,11;17,11;18,11;19,11;20,11;21,11;2,12;3,12;4,12;5,12;6,12;7,12;8,12;9,12;10,12;11,12;12,12;13,12;14,12;15,12;16,12;17,12;18,12;19,12;20,12;21,12;3,13;4,13;5,13;6,13;7,13;8,13;9,13;10,13;11,13;12,13;13,13;14,13;15,13;16,13;17,13;18,13;19,13;20,13;4,14;5,14;6,14;7,14;8,14;9,14;10,14;11,14;12,14;13,14;14,14;15,14;16,14;17,14;18,14;19,14;5,15;6,15;7,15;8,15;9,15;10,15;11,15;12,15;13,15;14,15;15,15;16,15;17,15;18,15;6,16;7,16;8,16;9,16;10,16;11,16;12,16;13,16;14,16;15,16;16,16;17,16;7,17;8,17;9,17;10,17;11,17;12,17;13,17;14,17;15,17;16,17;8,18;9,18;10,18;11,18;12,18;13,18;14,18;15,18;9,19;10,19;11,19;12,19;13,19;14,19;10,20;11,20;12,20;13,20;11,21;12,21";
	
		private static string SPRITE_STRAWBERRY = "61;71;32;42;62;72;82;43;53;63;73;34;44;54;64;74;84;25;35;45;55;65;75;85;95;26;36;46;56;66;76;86;96;27;37;47;57;67;77;87;97;28;38;48;58;68;78;88;98;39;49;59;69;79;89;4,10;5,10;6,10;7,10;5,11;6,11";
	}
}
