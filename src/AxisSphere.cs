using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 

    //поворот относительно сферы
    internal class AxisSphere : Axis {

        private float dist;    //радиус сферы

        /// <summary>
        /// Picks stickers whose centre lies within dist of rotate_point, boundary included. Turns
        /// on this axis are always counted in the journal.
        /// </summary>
        public AxisSphere(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 rotate_point, float dist, RCMEnum_AxisType type, int cnt_turns, string description="")
            : base(p1, p2, p3, rotate_point, type, cnt_turns, description) {
            this.dist = dist;
            isRegisteredInJournal = true;
        }

        //стикер лежит на данной сфере, если расстояние от него до центра оси не больше радиуса сферы
        public override bool isStickerOnAxis(Sticker sticker) => Vector3.Distance(sticker.GetCentralPoint(), this.rotate_point) <= dist;
    }
}
