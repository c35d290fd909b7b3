using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 
    //поворот относительно поверхностей
    internal class AxisSurface : Axis {
        private RCMEnum_AxisDirection dir;  //направление действия - какая полуплоскость сдвигается

        /// <summary>
        /// With Normal, only stickers strictly on the negative side of the plane turn. A sticker
        /// centred exactly on the plane has sign 0 and never turns.
        /// </summary>
        public AxisSurface(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 rotate_point, RCMEnum_AxisType type, int cnt_turns, RCMEnum_AxisDirection dir = RCMEnum_AxisDirection.Normal, string description = "") 
            : base(p1, p2, p3, rotate_point, type, cnt_turns, description) {
            this.dir = dir;
            // dir None turns every sticker, and such turns are left out of the move count.
            isRegisteredInJournal = dir != RCMEnum_AxisDirection.None;
        }

        //проверка того, принадлежит ли стикер к поверхности axis
        public override bool isStickerOnAxis(Sticker sticker) {

            //если dir == None, то вращаются все стикеры
            //если dir == Normal, то вращается одна из полуплоскостей
            return dir == RCMEnum_AxisDirection.None || dir == RCMEnum_AxisDirection.Normal && GetVectorPos(sticker.GetCentralPoint()) == -1;   
        }
    }
}
