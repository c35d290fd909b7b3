using Celeste.Mod.Entities;
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 
    /// <summary>
    /// dirOnly accepts Left, Right, Up or Down. Any other value, including All, leaves dir_only at
    /// zero, which matches every direction.
    /// </summary>
    [CustomEntity("EllaFen/RubikCancelDashTrigger")]
    internal class RubikCancelDashTrigger : Trigger {

        //если dirOnly == All, рывок отменяется при любом направлении
        //если указано направление, то рывок отменяется только при этом направлении
        private Vector2 dir_only = Vector2.Zero;

        public RubikCancelDashTrigger(EntityData data, Vector2 offset) : base(data, offset) {

            string enum_val = data.Attr("dirOnly", "All");
            switch (enum_val) {
                case "Left": dir_only = new Vector2(-1, 0); break;
                case "Right": dir_only = new Vector2(1, 0); break;
                case "Up": dir_only = new Vector2(0, -1); break;
                case "Down": dir_only = new Vector2(0, 1); break;
                default: dir_only = Vector2.Zero; break;  //All, да и по умолчанию вводим это
            }
        }

        /// <summary>
        /// This is an exact vector comparison, so for a single set direction only an exact unit
        /// axis vector such as (1, 0) matches. Other vectors match only when dir_only is zero.
        /// </summary>
        public bool isCancelDash(Vector2 dir_player) => dir_only == Vector2.Zero /* полная свобода для направлений*/ || dir_only == dir_player;  //либо проверяем направление
    }
}
