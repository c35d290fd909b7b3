using Monocle;
using Celeste.Mod.Entities;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 

    /// <summary>
    /// Tagged as HUD, so it draws in screen space, and Render converts the room position with
    /// CoordsToHUD.
    /// </summary>
    [CustomEntity("EllaFen/SeedLabel")]
    internal class SeedLabel : Entity {

        private Level level;
        private Vector2 pos;
        private Color color_text, color_stroke;
        private float size;

        /// <summary>
        /// An empty seed_cube means no cube was found or no info is stored for it. In that case
        /// only the single-line label is drawn.
        /// </summary>
        private string seed_cube, seed_current;   //сид текущей карты на данный момент и сид первого кубика на карте
        private bool is_seeds_different;          //различаются ли сид карты и сид кубика

        public SeedLabel(EntityData data, Vector2 offset) : base(data.Position + offset) {
            Tag = Tags.HUD;
            color_text = Color.White; color_stroke = Color.Black;
            // The map-seed line uses 0.7 of this size, which is 0.49 with the default.
            size = data.Float("size", 0.7f);
        }

        public override void Added(Scene scene) {
            base.Added(scene);
            level = scene as Level;
        }

        public override void Awake(Scene scene) {
            base.Awake(scene);
            SeedController.Initialize();
            // Runs in Awake, so the room's entities are already added. Only the first RubikCube
            // found is used, and any others are ignored.
            RubikCube cube = (scene as Level).Entities.FindAll<RubikCube>().FirstOrDefault();    //найди на комнате первый кубик
            seed_cube = (cube != null && EllaFenModule.Instance.Session.CubeInfo.ContainsKey(cube.GetCubeID)) ? 
                EllaFenModule.Instance.Session.CubeInfo[cube.GetCubeID].GetSeed : "";   //получить сид первого кубика
            UpdateSeed();           
        }

        /// <summary>
        /// seed_cube is fixed in Awake, and this refreshes only the map seed. While the seed is
        /// hidden, seed_current equals the hidden text, so the two seeds never count as different.
        /// </summary>
        public void UpdateSeed() {
            //если сид не скрыт, то показать сид
            seed_current = EllaFenModule.Instance.Session.HideSeed ? Dialog.Get("EVIDENCE02_RCM_SEED_HIDDEN") : SeedController.GetCurrentSeed(); 
            
            //проверить сиды - если они различны, нужно показать их оба
            is_seeds_different = seed_cube != "" && seed_current != Dialog.Get("EVIDENCE02_RCM_SEED_HIDDEN") && seed_cube != seed_current;
        }

        public override void Render() {
            base.Render();

            Vector2 v = Methods.CoordsToHUD(this.level, Position);

            //если сиды разные, выводим два разных сообщения - отдельно сид кубика, отдельно сид карты
            if (this.is_seeds_different) {
                ActiveFont.DrawOutline(Dialog.Get("EVIDENCE02_RCM_SEED_CUBE") + ": " + seed_cube, v, new Vector2(0.5f, 0.5f), new Vector2(size, size), color_text, 2f, color_stroke);
                // The second line goes 40 units below the first and is drawn smaller.
                ActiveFont.DrawOutline(Dialog.Get("EVIDENCE02_RCM_SEED_MAP") + ": " + seed_current, v + new Vector2(0f, 40), new Vector2(0.5f, 0.5f), new Vector2(0.7f * size, 0.7f * size), color_text, 2f, color_stroke);
            }
            else
                ActiveFont.DrawOutline(Dialog.Get("EVIDENCE02_RCM_SEED") + ": " + seed_current, v, new Vector2(0.5f, 0.5f), new Vector2(size, size), color_text, 2f, color_stroke);
        }

    }
}
