/*
 * Trigger that, on player entry, deletes every LaniHook in the level, stops the player if any
 * existed, then optionally removes itself.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using System.Collections.Generic;



namespace Celeste.Mod.EllaFen._Lani
{
    [CustomEntity("EllaFen/LaniHookStopTrigger")]
    internal class LaniHookStopTrigger : Trigger
    {
        private bool is_one_use;

        public LaniHookStopTrigger(EntityData data, Vector2 offset) : base(data, offset)
        {
            // oneUse defaults to true when the map omits it.
            is_one_use = data.Bool("oneUse", true);
        }

        public override void OnEnter(Player player)
        {
            base.OnEnter(player);
            List<LaniHook> hookL = player.SceneAs<Level>().Entities.FindAll<LaniHook>();
            // Speed is zeroed only when a hook was found, so entering without hooks keeps the
            // player's motion.
            if (hookL.Count > 0)
            {
                player.Speed = Vector2.Zero;
                foreach (LaniHook hook in hookL)
                    hook.RemoveSelf();
            }    
            if (is_one_use)
                RemoveSelf();
        }
    }
}
