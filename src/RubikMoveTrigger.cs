using Monocle;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Celeste.Mod.EllaFen { 

    //триггер, который влияет на поворот вращающихся объектов. В нашем случае - кубики
    [CustomEntity("EllaFen/RubikMoveTrigger")]
    internal class RubikMoveTrigger : Trigger {

        //список проекций всех кубиков на комнате и их двойников, если те присутствуют
        private List<CubeProjection> list_projections;

        //параметры прямоугольника, созданные через данные из Ahorn
        private float minx, miny, dx, dy;

        //коэффициент, влияющий на угол поворота относительно отклонения игрока
        private float rotate_koef;

        //старые коорд-ты игрока
        private float old_px, old_py;

        /// <summary>
        /// dx and dy are the spans of the ranges. The defaults map X to -0.6..0.6 and Y to
        /// -0.3..0.3.
        /// </summary>
        public RubikMoveTrigger(EntityData data, Vector2 offset) : base(data, offset) {
            list_projections = new List<CubeProjection>();
            minx = data.Float("minX", -0.6f);
            miny = data.Float("minY", -0.3f);
            dx = data.Float("maxX", 0.6f) - minx;
            dy = data.Float("maxY", 0.3f) - miny;
            rotate_koef = data.Float("koefRotate", 1f);
        }

        /// <summary>
        /// Collected in Awake so that every cube and projection entity in the room already exists.
        /// The list is built once, so entities added later are not included.
        /// </summary>
        public override void Awake(Scene scene) {
            base.Awake(scene);

            Level level = (scene as Level);
            foreach (RubikCube r in level.Entities.FindAll<RubikCube>())    //добавляем проекции всех кубиков
                list_projections.Add(r.GetProjection);

            foreach (RubikCubeProjectionEntity r in level.Entities.FindAll<RubikCubeProjectionEntity>())    //добавляем проекции всех двойников
                list_projections.Add(r.GetProjection);
        }

        /// <summary>
        /// Every projection gets this trigger's coefficient, so with several triggers the one
        /// entered last applies.
        /// </summary>
        public override void OnEnter(Player player) {
            base.OnEnter(player);

            foreach (CubeProjection r in list_projections)  //при входе в триггер выставляем параметры поворота
                r.SetRotateKoef(rotate_koef);
        }

        //алгоритм расчёта отклонения относительно текущих коорд-тов игрока
        public override void OnStay(Player player) {
            base.OnStay(player);

            // ddx and ddy are 0 at the left or top edge and 1 at the right or bottom edge. They
            // can step slightly outside 0..1 while the player's centre is still outside the
            // trigger.
            float ddx = (player.Center.X - Left) / Width;  //отклонение по X
            float ddy = (player.Center.Y - Top) / Height;  //отклонение по Y

            // Vertical offset drives the X component and horizontal offset drives the Y component.
            // With the defaults, the centre gives (0, 0, 0), the top edge gives X 0.3, and the
            // left edge gives Y -0.6.
            foreach (CubeProjection r in list_projections)  //задать вектор поворота каждой проекции
                r.SetVectorRotate(new Vector3(-(miny + ddy * dy), minx + ddx * dx, 0));  //минус перед значением поворота по X

            old_px = player.Center.X; //обновить старые значения X
            old_py = player.Center.Y; //обновить старые значения Y

        }
    }
}
