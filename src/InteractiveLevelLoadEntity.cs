/*
 * A solid box that fills like a progress bar when dashed into. Each hit adds to a value between 0
 * and 1, which drains after a pause. Reaching 1 locks the box and starts a room teleport cutscene
 * with optional dialogue. Update drains the value, IncValue fills it, and Render draws the bar's
 * width from it.
 */
using Celeste.Mod.Entities;
using Monocle;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen
{
    [CustomEntity("EllaFen/InteractiveLevelLoadEntity")]
    class InteractiveLevelLoadEntity : Solid
    {
        Level level;
        RoomTeleportInfo teleport_info;
        Rectangle rect, rect_inside;
        Color color_border, color_fill, color_back;
        float val, val_add_per_shoot, val_sub;
        float delay, delay_after_shoot;
        bool is_loaded, is_dash_affective;
        string dialogue_before;

        public InteractiveLevelLoadEntity(EntityData data, Vector2 offset) : base(data.Position + offset, data.Width, data.Height, true)
        {
            rect = new Rectangle((int)Position.X, (int)Position.Y, data.Width, data.Height);
            // The inner rectangle is inset one pixel on each side so the fill stays inside the
            // border; a 32-wide box fills up to 30 pixels.
            rect_inside = new Rectangle((int)Position.X + 1, (int)Position.Y + 1, data.Width - 2, data.Height - 2);
            color_border = Methods.GetColorFromString(data.Attr("colorBorder", ""));
            color_back = Methods.GetColorFromString(data.Attr("colorBack", ""));
            color_fill = Methods.GetColorFromString(data.Attr("colorFill", ""));
            // With the defaults, ten hits each within 0.7 seconds of the last fill the bar;
            // otherwise it drains 0.07 per second.
            val_add_per_shoot = data.Float("valueAdd", 0.1f);
            val_sub = data.Float("valueSubPerSecond", 0.07f);
            delay_after_shoot = data.Float("delayBeforeSub", 0.7f);
            is_dash_affective = data.Bool("dashAffective", true);
            teleport_info = new RoomTeleportInfo(data, "levelLoad");
            dialogue_before = data.Attr("dialogueBefore", "");
        }

        public override void Added(Scene scene)
        {
            base.Added(scene);
            level = scene as Level;
            // Without this handler dashes do nothing here, though IncValue can still be called
            // directly.
            if (is_dash_affective) OnDashCollide += onDashCollide;
        }

        public override void Update()
        {
            base.Update();
            // Once loaded, the value stays frozen at 1.
            if (is_loaded) return;
            if (delay > 0f) delay -= Engine.DeltaTime;
            else if (val > 0f)
            {
                val -= val_sub * Engine.DeltaTime;
                if (val < 0f) val = 0f;
            }
        }

        public override void Render()
        {
            base.Render();
            Draw.Rect(rect, color_back);
            Draw.Rect(new Rectangle(rect_inside.X, rect_inside.Y, (int)(rect_inside.Width * val), rect_inside.Height), color_fill);
            Draw.HollowRect(rect, color_border);
        }

        protected virtual DashCollisionResults onDashCollide(Player player, Vector2 dir)
        {
            IncValue();
            return DashCollisionResults.Bounce;
        }

        public void IncValue()
        {
            // Needs Added to have run, since level is set there. Each hit also resets the drain
            // delay.
            if (is_loaded) return;
            delay = delay_after_shoot;
            val += val_add_per_shoot;
            if (val >= 1f)
            {
                val = 1f;
                is_loaded = true;
                level.Add(new CutsceneRoomTeleport(teleport_info, dialogue_before));
            }
        }
    }
}
