using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 

    //поворот относительно сферы - координаты изменены
    internal class AxisSphere3 : Axis {

        private Vector3 dist_point; //центр-базовая точка сферы
        private float dist;    //радиус сферы

        /// <summary>
        /// Like AxisSphere, except the selection sphere is centred on dist_point, so it can differ
        /// from the rotation centre rotate_point. Turns are always counted in the journal.
        /// </summary>
        public AxisSphere3(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 rotate_point, Vector3 dist_point, float dist, RCMEnum_AxisType type, int cnt_turns, string description = "")
            : base(p1, p2, p3, rotate_point, type, cnt_turns, description) {
            this.dist = dist;
            this.dist_point = dist_point;
            isRegisteredInJournal = true;
        }

        //отличие здесь в том, что расстояние ищется с другого центра-базовой точки
        public override bool isStickerOnAxis(Sticker sticker) => Vector3.Distance(sticker.GetCentralPoint(), this.dist_point) <= dist;
    }
}
