/*
 * Draws a projection of the first RubikCube in the level at this entity's position, using two view
 * angles and a size from the map data. The angles arrive in degrees and become radians in the
 * constructor. The projection is built only in Awake, once the cube can be found.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Monocle;
using Microsoft.Xna.Framework.Graphics;
using Celeste;
using Celeste.Mod.Entities;

namespace Celeste.Mod.EllaFen {
	[CustomEntity("EllaFen/RubikCubeProjectionEntity")]
	class RubikCubeProjectionEntity : Entity {
		private CubeProjection projection;
		private Vector2 proj_center;
		private float dx;
		private float dy;
		private float size;
		private bool is_show_borders;
		public RubikCubeProjectionEntity(EntityData data, Vector2 offset) : base(data.Position + offset) {
			this.proj_center = this.Position;
			// Degrees to radians: dy's default of 180 becomes pi.
			this.dx = (float)Math.PI * data.Float("dx", 0.0f)/180.0f;
			this.dy = (float)Math.PI * data.Float("dy", 180.0f)/180.0f;
			this.size = data.Float("size", 1.0f);
			this.is_show_borders = data.Bool("showBorders", false);
		}

		public override void Awake(Scene scene) {
			base.Awake(scene);
			Level level = scene as Level;
			RubikCube cube = level.Entities.FindAll<RubikCube>().FirstOrDefault<RubikCube>();
			// Without a cube the projection stays null, and Render draws nothing.
			if(cube != null)
				this.projection = new CubeProjection1(this.proj_center, cube.GetListStickers, this.dx, this.dy, this.size, this.is_show_borders);
			Methods.StayBehindPlayer(level, this);
		}
		public override void Render() {
			base.Render();
			if(this.projection != null)
				this.projection.Render();
		}
		public CubeProjection GetProjection {
			get { return this.projection; }
		}
	}
}
