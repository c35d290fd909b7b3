/*
 * A trigger that, when the player first enters, starts a room teleport cutscene with no dialogue
 * and removes itself; it also draws its target room name above itself.
 */
using Celeste;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen
{
    [CustomEntity("EllaFen/DebugTeleportTrigger")]
    class DebugTeleportTrigger : Trigger
    {
        RoomTeleportInfo teleport_info;

        public DebugTeleportTrigger(EntityData data, Vector2 offset) : base(data, offset)
        {
            teleport_info = new RoomTeleportInfo(data, "room");
        }

        public override void OnEnter(Player player)
        {
            base.OnEnter(player);
            player.SceneAs<Level>().Add(new CutsceneRoomTeleport(teleport_info, ""));
            // Removing itself keeps the teleport from being queued again while the player stays
            // inside.
            RemoveSelf();
        }

        public override void Render()
        {
            base.Render();
            ActiveFont.Draw(teleport_info.GetRoomName, new Vector2(Center.X, Position.Y - 20f), new Vector2(0.5f), new Vector2(0.2f), Color.White);
        }
    }
}
