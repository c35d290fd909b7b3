/*
 * A HUD overlay lists each cube face through Face.RenderUI, which advances the shared width and y.
 * It then prints how many faces are solved. The Debug Tools settings toggle its visibility every
 * update, and PauseUpdate keeps it updating while paused.
 */
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen {
	class DebugRubikFacesUI : Entity {
		private RubikCube cube;
		
		public DebugRubikFacesUI(RubikCube cube) {
			this.cube = cube;
			Tag = Tags.HUD | Tags.PauseUpdate;
		}
		
		public override void Update() {
			base.Update();

			Visible = EllaFenModule.Settings.DebugTools.RubiksShowDebugUI != RCMEnum_ShowUI.None;
		}
		
		public override void Render() {
			base.Render();

			int is_solved = 0;
			float w = 0f;
			float y = 10f;
			foreach (Face face in cube.GetListFaces) {
				face.RenderUI(ref w, ref y);

				if (face.isSolved()) is_solved++;
			}

			ActiveFont.DrawOutline(string.Format("SOLVED: {0}/{1}", is_solved, cube.GetListFaces.Count), new Vector2(w + 10f, y + 5f), new Vector2(0.0f, 0.0f), new Vector2(0.6f), Color.White, 2f, Color.Black);
		}
	}
}
