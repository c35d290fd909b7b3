/*
 * Hooks dash start, level loading and strawberry collection to turn puzzle cubes and reroll the
 * seed. Each level load picks a dash scheme entity into a shared static field. Each dash start
 * then passes that scheme the dash vector for every RubikCube in the level. Load must run before
 * the hooks act, and Unload removes the same three hooks.
 */
using Monocle;
using Celeste.Mod;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Celeste.Mod.EllaFen
{
    class DashController
    {
        /// <summary>
        /// Keeps repeated Load or Unload calls from adding hooks twice or removing hooks that were
        /// never added.
        /// </summary>
        static bool is_enabled;

        /// <summary>
        /// Reassigned on every level load; null when the level has no scheme entity, so dashes
        /// leave cubes alone.
        /// </summary>
        private static RubikDashSchemeEntity current_scheme;

        static FieldInfo playerLastAim = typeof(Player).GetField("lastAim", BindingFlags.Instance | BindingFlags.NonPublic);

        public static void Load()
        {
            if (!is_enabled)
            {
                On.Celeste.Player.DashBegin += onPlayerDashBegin;
                On.Celeste.Level.LoadLevel += onLevelLoad;
                On.Celeste.Strawberry.OnPlayer += onStrawberryCollect;
                is_enabled = true;
            }
        }

        public static void Unload()
        {
            if (is_enabled)
            {
                On.Celeste.Player.DashBegin -= onPlayerDashBegin;
                On.Celeste.Level.LoadLevel -= onLevelLoad;
                On.Celeste.Strawberry.OnPlayer -= onStrawberryCollect;
                is_enabled = false;
            }
        }

        static void onLevelLoad(On.Celeste.Level.orig_LoadLevel orig, Level self, Player.IntroTypes intro, bool isFromLoader)
        {
            // Rerolling before the original load lets entities built during it see the new seed;
            // loads from the loader are skipped.
            if (intro == Player.IntroTypes.Respawn && !isFromLoader && EllaFenModule.Instance.Session.RerollSeedOnDeath) SeedController.GenerateNewSeed();
            orig.Invoke(self, intro, isFromLoader);
            // Runs after the original so the level's scheme entities already exist to be found.
            TryLoadScheme(self, RCMEnum_ControlScheme.Main);
        }

        static void onPlayerDashBegin(On.Celeste.Player.orig_DashBegin orig, Player self)
        {
            orig.Invoke(self);
            RubikDashSchemeEntity scheme = current_scheme;
            if (scheme != null)
            {
                Level level = self.SceneAs<Level>();
                // The private lastAim field is read by reflection when no override direction is
                // set.
                Vector2 dashVector = self.OverrideDashDirection ?? (Vector2)playerLastAim.GetValue(self);
                // Red bubble dashes and feather flight don't turn cubes, and neither does a dash
                // begun inside a cancel trigger that accepts this direction.
                if (self.StateMachine.State != Player.StRedDash && self.StateMachine.State != Player.StStarFly && !level.Entities.FindAll<RubikCancelDashTrigger>().Exists((RubikCancelDashTrigger t) => t.CollideCheck(self) && t.isCancelDash(dashVector)))
                    foreach (RubikCube cube in level.Entities.FindAll<RubikCube>()) scheme.Dash(cube, dashVector);
            }
        }

        static void onStrawberryCollect(On.Celeste.Strawberry.orig_OnPlayer orig, Strawberry self, Player player)
        {
            orig.Invoke(self, player);
            // HideSeed acts as a once-only flag: after the first golden pickup it is true, so
            // later pickups skip the reroll.
            if (is_enabled && self.Golden && !EllaFenModule.Instance.Session.HideSeed)
            {
                Level level = self.SceneAs<Level>();
                EllaFenModule.Instance.Session.RerollSeedOnSolve = true;
                EllaFenModule.Instance.Session.HideSeed = true;
                SeedController.GenerateNewSeed();
                SeedController.UpdateSeedEntities(level);
                UpdateGoldenEntities(level);
                if (player != null && !player.Dead) level.Add(new CustomRubikWaveText(player, Dialog.Get("EVIDENCE02_RCM_MESSAGE_SEEDREROLLED", null), 4.8f));
            }
        }

        public static void UpdateGoldenEntities(Level level)
        {
            foreach (CustomRubikBackground background in level.Entities.FindAll<CustomRubikBackground>()) background.UpdateGolden(level);
            foreach (CustomRubikPointsDoor door in level.Entities.FindAll<CustomRubikPointsDoor>()) door.UpdateGolden(level);
        }

        public static void TryLoadScheme(Level level, RCMEnum_ControlScheme scheme_type)
        {
            List<RubikDashSchemeEntity> all_schemes = level.Entities.FindAll<RubikDashSchemeEntity>();
            // Fallback order is the requested type, then a Main scheme, then the first scheme
            // found; with no scheme entities the field ends null.
            current_scheme = all_schemes.FirstOrDefault((RubikDashSchemeEntity t) => t.GetScheme == scheme_type);
            if (current_scheme == null) current_scheme = all_schemes.FirstOrDefault((RubikDashSchemeEntity t) => t.GetScheme == RCMEnum_ControlScheme.Main);
            if (current_scheme == null && all_schemes.Count > 0) current_scheme = all_schemes[0];
        }

        public static RubikDashSchemeEntity GetCurrentScheme()
        {
            return current_scheme;
        }
    }
}
