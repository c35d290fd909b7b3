/*
 * A solid block that, when dashed into, asks every RubikCube in the level to rotate about one
 * configured axis in a configured direction, optionally plays an animation, and rebounds the
 * player. The constructor reads all settings from entity data once, and Awake attaches the dash
 * handler.
 */
using Celeste.Mod.Entities;
using Monocle;

namespace Celeste.Mod.EllaFen
{
    [CustomEntity("EllaFen/RubikBlockRotateAxis")]
    class RubikBlockRotateAxis : Solid
    {
        RCMEnum_AxisType edge;
        string rotate_direction;
        Sprite sprite;
        string animation_play;
        public RubikBlockRotateAxis (EntityData data, Microsoft.Xna.Framework.Vector2 offset) : base(data.Position + offset,  data.Width, data.Height, true)
        {
            Add(sprite = GFX.SpriteBank.Create(data.Attr("sprite")));
            sprite.Position += new Microsoft.Xna.Framework.Vector2(sprite.Width / 2, sprite.Height / 2);
            animation_play = data.Attr("animationOnDash", "");
            // The direction is passed on as a string, so false yields "Otherwise".
            rotate_direction = data.Bool("clockwise", true) ? "Clockwise" : "Otherwise";
            switch (data.Attr("axis", "X"))
            {
                case "X": edge = RCMEnum_AxisType.AxisX; break;
                case "Y": edge = RCMEnum_AxisType.AxisY; break;
                case "Z": edge = RCMEnum_AxisType.AxisZ; break;
                // Any axis other than X, Y or Z gives None, which is still sent to each cube on a
                // dash.
                default: edge = RCMEnum_AxisType.None; break;
            }
        }
        public override void Awake(Monocle.Scene scene)
        {
            base.Awake(scene);
            OnDashCollide = onDashCollide;
        }
        protected virtual DashCollisionResults onDashCollide(Player player, Microsoft.Xna.Framework.Vector2 dir)
        {
            Level level = player.SceneAs<Level>();
            // With no cubes in the level, only the animation and the rebound happen.
            foreach (RubikCube rubik in level.Entities.FindAll<RubikCube>())
                rubik.TryRotateAxis(edge, rotate_direction, true);
            // An empty animationOnDash, the default, skips playback.
            if (animation_play != "")
                sprite.Play(animation_play);
            return DashCollisionResults.Rebound;
        }
    }
}
