/*
 * Maps eight dash directions to actions on the Rubik cube, read from map attributes when the
 * entity is built. Each action is a closure that does one of four things: changes the cube's
 * default direction, loads another control scheme, does nothing, or rotates an axis. Dash later
 * looks up the dash vector and runs the matching closure. The entity also carries a scheme id and
 * a display name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Monocle;
using Microsoft.Xna.Framework.Graphics;
using Celeste;
using Celeste.Mod.Entities;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/RubikDashSchemeEntity")]
	class RubikDashSchemeEntity : Entity {
		public delegate void RubikDashSchemeAction(RubikCube cube);
		public RCMEnum_ControlScheme GetScheme { get; private set; }
		public string GetSchemeName { get; private set; }
		private Dictionary<Vector2, RubikDashSchemeAction> dict_dashes;
		public RubikDashSchemeEntity(EntityData data, Vector2 offset) : base(data.Position + offset) {
			// Enum.Parse throws if the attribute is empty or is not a member name, so every scheme
			// entity needs a valid scheme.
			this.GetScheme = (RCMEnum_ControlScheme)Enum.Parse(typeof(RCMEnum_ControlScheme), data.Attr("scheme", "")); 
			this.GetSchemeName = data.Attr("name", "");
			this.dict_dashes = new Dictionary<Vector2, RubikDashSchemeAction>();
			string[] strings = new string[]{ "Up","Down","Left","Right", "UpLeft", "UpRight", "DownLeft", "DownRight" };
			foreach(string str in strings) {
				RubikDashSchemeAction action;
				string act = data.Attr("dash"+str, "");
				switch(act) {
					case "Change direction":
						action = (RubikCube cube) => cube.ChangeDefaultDirection(); break;
					case "Go to main scheme":
						action = (RubikCube cube) => DashController.TryLoadScheme(cube.SceneAs<Level>(), RCMEnum_ControlScheme.Main); break;
					case "Go to scheme 1":
						action = (RubikCube cube) => DashController.TryLoadScheme(cube.SceneAs<Level>(), RCMEnum_ControlScheme.Scheme1); break;
					case "Go to scheme 2":
						action = (RubikCube cube) => DashController.TryLoadScheme(cube.SceneAs<Level>(), RCMEnum_ControlScheme.Scheme2); break;
					case "Go to scheme 3":
						action = (RubikCube cube) => DashController.TryLoadScheme(cube.SceneAs<Level>(), RCMEnum_ControlScheme.Scheme3); break;
					case "None":
						action = (RubikCube cube) => { }; break;
					default:
						// Any other text must be an axis type name, or Enum.Parse throws. edge and
						// rotate_direction are locals of this iteration, so each closure keeps its
						// own pair.
						RCMEnum_AxisType edge = (RCMEnum_AxisType)Enum.Parse(typeof(RCMEnum_AxisType), act);
						string rotate_direction = data.Attr("dash"+str+"Direction", "");
						action = (RubikCube cube) => cube.TryRotateAxis(edge, rotate_direction, true); break;
				}
				// a is x and b is y, with y growing downward, so Up gives (0,-1).
				int a = 0;
				int b = 0;
				switch(str) {
					case "UpLeft":
						b--;
						a--;
						break;
					case "Up":
						b--;
						break;
					case "UpRight":
						b--;
						a++;
						break;
					case "Left":
						a--;
						break;
					case "Right":
						a++;
						break;
					case "DownLeft":
						b++;
						a--;
						break;
					case "Down":
						b++;
						break;
					case "DownRight":
						b++;
						a++;
						break;
				}
				// Diagonals become unit length: (1,1) turns into about (0.7071, 0.7071), and that
				// is the exact key Dash must be given.
				Vector2 v = Vector2.Normalize(new Vector2(a,b));
				this.dict_dashes[v] = action;
			}
		}
		public void Dash(RubikCube cube, Vector2 v) {
			// Lookup is by exact vector equality, and a vector with no key does nothing.
			if(this.dict_dashes.ContainsKey(v)) this.dict_dashes[v](cube);
		}
	}
}
