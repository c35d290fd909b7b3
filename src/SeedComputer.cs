/*
 * Places a seed terminal in the level that shows the current seed and, when talked to, opens a
 * full-screen HUD window for editing it. In Awake, SeedComputer reads the seed and the hide flag
 * from SeedController and the session, then adds one SeedComputerUI to the scene. Its talk prompt
 * opens that window and locks the player. The window holds a row of letter elements, a reroll
 * checkbox, and save and cancel buttons, and moves a cursor between them from menu input. On save
 * it writes the new seed and checkbox value back before telling seed-dependent entities to
 * refresh.
 */
using Monocle;
using Microsoft.Xna.Framework;
using System.Linq;
namespace Celeste.Mod.EllaFen {
	[Celeste.Mod.Entities.CustomEntity("EllaFen/SeedComputer")]
	class SeedComputer : Entity {
		private MTexture texture;
		private Color color;
		private TalkComponent talk_component;
		private SeedComputerUI ui_component;
		private Vector2 pos_texture;
		private Vector2 pos_text;
		private string seed;
		private bool is_hidden;
		public SeedComputer(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.texture = GFX.Game["Evidence02/objects_cubes/seed_computer/idle00"];
			this.color = Calc.HexToColor(data.Attr("seedColor", "FFBF7F"));
		}
		public override void Awake(Scene scene) {
			base.Awake(scene);
			DashController.Load();
			SeedController.Initialize();
			this.is_hidden = EllaFenModule.Instance.Session.HideSeed;
			// A hidden seed is shown as four dashes and gets no talk prompt below.
			this.seed = this.is_hidden ? "----" : SeedController.GetCurrentSeed();
			this.pos_texture = this.Position;
			// Centers the text horizontally at text scale 2 and lifts it 5 pixels; a text length
			// of 40 gives an offset of (-20, -5).
			this.pos_text = this.Position + new Vector2(-CustomTextController.GetTextLength(this.seed, 2)/2, -5);
			scene.Add(this.ui_component = new SeedComputerUI());
			if(!this.is_hidden) {
				// The prompt fires when the player is within 48 px left or right and 32 px up or
				// down of the entity and is facing it.
				this.Add(this.talk_component = new TalkComponent(new Rectangle(-48, -32, 96, 64), new Vector2(0, -12), (Player player) => {
					this.ui_component.Activate(player);
				}){ PlayerMustBeFacing = true});
			}
		}
		/// <summary>
		/// Re-reads the hide flag and seed after a change and re-centers the text. It then turns
		/// the talk prompt and its UI on or off to match, and refreshes the window's letters and
		/// checkbox.
		/// </summary>
		public void UpdateSeed() {
			this.is_hidden = EllaFenModule.Instance.Session.HideSeed;
			this.seed = this.is_hidden ? "----" : SeedController.GetCurrentSeed();
			this.pos_text = this.Position + new Vector2(-CustomTextController.GetTextLength(this.seed, 2)/2, -5);
			this.talk_component.UI.Active = !this.is_hidden;
			this.talk_component.UI.Visible = !this.is_hidden;
			this.talk_component.Active = !this.is_hidden;
			this.talk_component.Visible = !this.is_hidden;
			this.ui_component.UpdateSeed();
		}
		public override void Update() {
			base.Update();
		}
		public override void Render() {
			base.Render();
			this.texture.DrawCentered(this.pos_texture);
			CustomTextController.DrawText(this.seed, this.pos_text, this.color, 2);
		}
	}
	/// <summary>
	/// Full-screen editor window, drawn on the HUD layer and updated even while paused. It stays
	/// inactive and invisible until Activate is called, and it closes through Deactivate on save,
	/// cancel or pause.
	/// </summary>
	class SeedComputerUI : Entity {
		protected const int BORDER_TOP = 322;
		protected const int BORDER_BTM = 498;
		private Level level;
		private Player player;
		private MTexture texture_top;
		private MTexture texture_center;
		private MTexture texture_bottom;
		private SeedComputerUIElement[] mass_elements;
		private CustomVirtualButtonChecker btn_dash;
		private CustomVirtualButtonChecker btn_talk;
		private int id_element;
		private float alpha;
		private bool is_visible;
		public SeedComputerUI() {
			this.Tag = Tags.HUD | Tags.PauseUpdate;
			this.Active = false;
			this.Visible = false;
			this.btn_dash = new CustomVirtualButtonChecker(Input.Dash);
			this.btn_talk = new CustomVirtualButtonChecker(Input.Talk);
			MTexture texture = GFX.Gui["Evidence02/rcm/window"];
			// Cuts the window texture into three bands by row: 0 to 322, 322 to 498, and 498 to
			// 1080.
			this.texture_top = texture.GetSubtexture(0, 0, texture.Width, BORDER_TOP);
			this.texture_center = texture.GetSubtexture(0, BORDER_TOP, texture.Width, BORDER_BTM - BORDER_TOP);
			this.texture_bottom = texture.GetSubtexture(0, BORDER_BTM, texture.Width, 1080 - BORDER_BTM);
		}
		/// <summary>
		/// Opens the window: shows it, puts the cursor on the first element, reloads seed and
		/// checkbox from the controller and session, and locks the player who talked.
		/// </summary>
		public void Activate(Player player) {
			this.Active = true;
			this.Visible = true;
			this.is_visible = true;
			this.id_element = 0;
			this.UpdateSeed();
			this.btn_dash.Clear();
			this.btn_talk.Clear();
			this.player = player;
			Methods.PlayerLock(player, true);
		}
		public void Deactivate() {
			this.Active = false;
			this.Visible = false;
			this.is_visible = false;
			// The lock is lifted only for a living player, but the reference is dropped in every
			// case.
			if(this.player != null && !this.player.Dead) Methods.PlayerLock(this.player);
			this.player = null;
		}
		public override void Added(Scene scene) {
			base.Added(scene);
			this.level = scene as Level;
			// The number of letter elements is fixed here from the seed length at the time the
			// window is added.
			int l = SeedController.GetCurrentSeed().Length;
			this.mass_elements = new SeedComputerUIElement[l + 3];
			for(int a = 0; a < l; a++)
				this.mass_elements[a] = new SeedComputerUILetter(new Vector2(1920.0f/2 + 250.0f*(a - 0.5f*l + 0.5f), 410));
			// After the letters come the reroll checkbox at index l, Save at l+1 and Cancel at
			// l+2. The ids set below equal these indices, and the elements use them to choose
			// their up and down moves.
			this.mass_elements[l] = new SeedComputerUICheckbox(new Vector2(740.0f, 605.0f), Dialog.Get("EVIDENCE02_RCM_SEEDCOMPUTER_BUTTON_REROLL"), EllaFenModule.Instance.Session.RerollSeedOnDeath, 0.8f);
			this.mass_elements[l + 1] = new SeedComputerUIButton(new Vector2(1920.0f/2, 705.0f), UIButtonActionEnum.Save, Dialog.Get("EVIDENCE02_RCM_SEEDCOMPUTER_BUTTON_SAVE"), 1.2f);
			this.mass_elements[l + 2] = new SeedComputerUIButton(new Vector2(1920.0f/2, 785.0f), UIButtonActionEnum.Exit, Dialog.Get("EVIDENCE02_RCM_SEEDCOMPUTER_BUTTON_CANCEL"), 1.05f);
			for(int i = 0; i < this.mass_elements.Length; i++)
				this.mass_elements[i].SetID(i);
			this.UpdateSeed();
		}
		public override void Update() {
			base.Update();
			// Pausing closes the window and unlocks the player; the PauseUpdate tag is what lets
			// this check run while paused.
			if(this.level.Paused) {
				this.Deactivate();
				return;
			}
			if(this.is_visible) {
				// The background fades in at DeltaTime/0.6 per frame and stops once it passes 0.3,
				// after about 0.18 s. Fading out runs at DeltaTime/0.4.
				if(this.alpha < 0.3f)
					this.alpha += Engine.DeltaTime/0.6f;
			} else {
				if(this.alpha > 0.0f)
					this.alpha -= Engine.DeltaTime/0.4f;
			}
			if(Input.MenuUp.Pressed) this.PressAction(UIButtonEnum.Up);
			if(Input.MenuDown.Pressed) this.PressAction(UIButtonEnum.Down);
			if(Input.MenuLeft.Pressed) this.PressAction(UIButtonEnum.Left);
			if(Input.MenuRight.Pressed) this.PressAction(UIButtonEnum.Right);
			if(this.btn_dash.OhItsReallyFuckingPressedIsntIt()) this.PressAction(UIButtonEnum.Dash);
			if(this.btn_talk.OhItsReallyFuckingPressedIsntIt()) this.PressAction(UIButtonEnum.Talk);
			// Every element gets its own Update each frame, after input has been sent to the one
			// under the cursor.
			foreach(SeedComputerUIElement el in this.mass_elements)
				el.Update();
		}
		/// <summary>
		/// Sends the button to the element under the cursor and carries out the action it returns.
		/// Actions not handled below, such as None or Another, change nothing here.
		/// </summary>
		private void PressAction(UIButtonEnum btn) {
			SeedComputerUIElement current_el = this.mass_elements[this.id_element];
			UIButtonActionEnum action = UIButtonActionEnum.None;
			switch(btn) {
				case UIButtonEnum.Up:
					action = current_el.PressUp();
					break;
				case UIButtonEnum.Down:
					action = current_el.PressDown();
					break;
				case UIButtonEnum.Left:
					action = current_el.PressLeft();
					break;
				case UIButtonEnum.Right:
					action = current_el.PressRight();
					break;
				case UIButtonEnum.Dash:
					action = current_el.PressDash();
					break;
				case UIButtonEnum.Talk:
					action = current_el.PressTalk();
					break;
			}
			switch(action) {
				case UIButtonActionEnum.GoPrev:
					// The cursor wraps: with seven elements, GoPrev from 0 lands on 6, and GoNext
					// from 6 lands on 0.
					if(--this.id_element < 0) this.id_element += this.mass_elements.Length;
					this.UpdateElements();
					break;
				case UIButtonActionEnum.GoNext:
					if(++this.id_element >= this.mass_elements.Length) this.id_element -= this.mass_elements.Length;
					this.UpdateElements();
					break;
				case UIButtonActionEnum.GoTo0:
					this.id_element = 0;
					this.UpdateElements();
					break;
				case UIButtonActionEnum.Save:
					// Save closes the window first, then builds the seed from the letter elements
					// in array order.
					this.Deactivate();
					string seed = "";
					foreach(SeedComputerUIElement t in this.mass_elements)
						if(t is SeedComputerUILetter) seed += ((SeedComputerUILetter)t).GetChar;
					SeedController.SetCurrentSeed(seed);
					SeedComputerUICheckbox cbox = (SeedComputerUICheckbox)this.mass_elements.FirstOrDefault<SeedComputerUIElement>(t => t is SeedComputerUICheckbox);
					if(cbox != null) EllaFenModule.Instance.Session.RerollSeedOnDeath = cbox.GetValue;
					// Entities that depend on the seed are refreshed only after the new seed and the
					// box are stored, since the refresh reads the box back from the session.
					SeedController.UpdateSeedEntities(this.level);
					break;
				case UIButtonActionEnum.Exit:
					this.Deactivate();
					break;
			}
		}
		public void UpdateSeed() {
			// Relies on the first seed.Length elements being letters, as laid out in Added.
			string seed = SeedController.GetCurrentSeed();
			for(int a = 0; a < seed.Length; a++)
				((SeedComputerUILetter)this.mass_elements[a]).SetChar(seed[a]);
			SeedComputerUICheckbox cbox = (SeedComputerUICheckbox)this.mass_elements.FirstOrDefault<SeedComputerUIElement>(t => t is SeedComputerUICheckbox);
			if(cbox != null) cbox.GetValue = EllaFenModule.Instance.Session.RerollSeedOnDeath;
			this.UpdateElements();
		}
		/// <summary>
		/// Marks exactly the element at id_element as under the cursor.
		/// </summary>
		private void UpdateElements() {
			for(int a = 0; a < this.mass_elements.Length; a++)
				this.mass_elements[a].isUnderCursor = a == this.id_element;
		}
		public override void Render() {
			base.Render();
			// Dims the whole 1920x1080 HUD, one pixel past each edge, at the fading alpha.
			Draw.Rect(-1.0f, -1.0f, 1922.0f, 1082.0f, Color.Black*this.alpha);
			// The middle band is drawn first, then each element's Render on top, then the top and
			// bottom bands over both. Anything an element draws past the middle band is therefore
			// covered, while RenderUI output comes last and stays on top.
			this.texture_center.Draw(new Vector2(0.0f, BORDER_TOP));
			for(int a = 0; a < this.mass_elements.Length; a++)
				this.mass_elements[a].Render();
			this.texture_top.Draw(Vector2.Zero);
			this.texture_bottom.Draw(new Vector2(0.0f, BORDER_BTM));
			for(int a = 0; a < this.mass_elements.Length; a++)
				this.mass_elements[a].RenderUI();
		}
	}	
	/// <summary>
	/// Menu button that returns its stored action on Dash or Talk; PressAction carries out Save and
	/// Exit.
	/// </summary>
	class SeedComputerUIButton : SeedComputerUIElement {
		private UIButtonActionEnum action;
		private string text;
		private float scale;
		public SeedComputerUIButton(Vector2 position, UIButtonActionEnum action, string text, float scale = 1.2f) : base(position) {
			this.action = action;
			this.text = text;
			this.scale = scale;
		}
		public override UIButtonActionEnum PressUp() {
			return UIButtonActionEnum.GoPrev;
		}
		public override UIButtonActionEnum PressDown() {
			// Down stops at id 6, which is the last element when the seed has four letters; from
			// any lower id it moves on.
			return this.id < 6 ? UIButtonActionEnum.GoNext : UIButtonActionEnum.None;
		}
		public override UIButtonActionEnum PressDash() {
			return this.action;
		}
		public override UIButtonActionEnum PressTalk() {
			return this.action;
		}
		public override void RenderUI() {
			ActiveFont.Draw(this.text, this.position, new Vector2(0.5f, 0.5f), new Vector2(this.scale), this.isUnderCursor ? SeedComputerUIElement.COLOR_TEXT_ACTIVE : SeedComputerUIElement.COLOR_TEXT_INACTIVE);
		}
	}
	/// <summary>
	/// Toggle with on and off textures. Dash and Talk both flip it and return Another, which
	/// PressAction ignores, so the value is read out only on Save.
	/// </summary>
	class SeedComputerUICheckbox : SeedComputerUIElement {
		private MTexture texture;
		private MTexture texture_on;
		private MTexture texture_off;
		private string text;
		private float scale;
		private bool is_enabled;
		public SeedComputerUICheckbox(Vector2 position, string text, bool value, float scale = 1.2f) : base(position) {
			this.texture_on = GFX.Gui["Evidence02/rcm/checkBoxOn"];
			this.texture_off = GFX.Gui["Evidence02/rcm/checkBoxOff"];
			this.text = text;
			this.scale = scale;
			this.is_enabled = value;
			this.UpdateTexture();
		}
		public override UIButtonActionEnum PressUp() {
			// Up from id 4, the checkbox's index with a four-letter seed, jumps to the first
			// letter.
			return this.id == 4 ? UIButtonActionEnum.GoTo0 : UIButtonActionEnum.GoPrev;
		}
		public override UIButtonActionEnum PressDown() {
			return UIButtonActionEnum.GoNext;
		}
		public override UIButtonActionEnum PressDash() {
			this.is_enabled = !this.is_enabled;
			this.UpdateTexture();
			return UIButtonActionEnum.Another;
		}
		public override UIButtonActionEnum PressTalk() {
			this.is_enabled = !this.is_enabled;
			this.UpdateTexture();
			return UIButtonActionEnum.Another;
		}
		public override void RenderUI() {
			// The box icon sits 60 px left of the text at scale 2, tinted like the text.
			this.texture.DrawCentered(this.position + new Vector2(-60.0f, 0.0f), this.isUnderCursor ? SeedComputerUIElement.COLOR_TEXT_ACTIVE : SeedComputerUIElement.COLOR_TEXT_INACTIVE, 2.0f);
			ActiveFont.Draw(this.text, this.position, new Vector2(0.0f, 0.5f), new Vector2(this.scale), this.isUnderCursor ? SeedComputerUIElement.COLOR_TEXT_ACTIVE : SeedComputerUIElement.COLOR_TEXT_INACTIVE);
		}
		private void UpdateTexture() {
			this.texture = this.is_enabled ? this.texture_on : this.texture_off;
		}
		/// <summary>
		/// Setting the value also swaps the texture, so UpdateSeed can load the session flag
		/// without a separate refresh.
		/// </summary>
		public bool GetValue {
			get { return this.is_enabled; }
			set {
				this.is_enabled = value;
				this.UpdateTexture();
			}
		}
	}
}
