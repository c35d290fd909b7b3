// Stand-in for MonoMod's generated hooks (On.Celeste.*): each event adds a hook around the
// stand-in's own method; the hook added last runs first and calls the one before through orig.
using System.Collections.Generic;

namespace On.Celeste {
    public static class Player {
        public delegate void orig_DashBegin(global::Celeste.Player self);
        public delegate void hook_DashBegin(orig_DashBegin orig, global::Celeste.Player self);
        private static readonly List<hook_DashBegin> hooks = new List<hook_DashBegin>();
        public static event hook_DashBegin DashBegin { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Run(global::Celeste.Player self) {
            orig_DashBegin call = s => s.orig_DashBegin();
            foreach (hook_DashBegin hook in hooks.ToArray()) {
                orig_DashBegin inner = call;
                call = s => hook(inner, s);
            }
            call(self);
        }
    }

    public static class Level {
        public delegate void orig_LoadLevel(global::Celeste.Level self, global::Celeste.Player.IntroTypes playerIntro, bool isFromLoader);
        public delegate void hook_LoadLevel(orig_LoadLevel orig, global::Celeste.Level self, global::Celeste.Player.IntroTypes playerIntro, bool isFromLoader);
        private static readonly List<hook_LoadLevel> hooks = new List<hook_LoadLevel>();
        public static event hook_LoadLevel LoadLevel { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Run(global::Celeste.Level self, global::Celeste.Player.IntroTypes playerIntro, bool isFromLoader) {
            orig_LoadLevel call = (s, i, l) => s.orig_LoadLevel(i, l);
            foreach (hook_LoadLevel hook in hooks.ToArray()) {
                orig_LoadLevel inner = call;
                call = (s, i, l) => hook(inner, s, i, l);
            }
            call(self, playerIntro, isFromLoader);
        }
    }

    public static class Strawberry {
        public delegate void orig_OnPlayer(global::Celeste.Strawberry self, global::Celeste.Player player);
        public delegate void hook_OnPlayer(orig_OnPlayer orig, global::Celeste.Strawberry self, global::Celeste.Player player);
        private static readonly List<hook_OnPlayer> hooks = new List<hook_OnPlayer>();
        public static event hook_OnPlayer OnPlayer { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Run(global::Celeste.Strawberry self, global::Celeste.Player player) {
            orig_OnPlayer call = (s, p) => s.orig_OnPlayer(p);
            foreach (hook_OnPlayer hook in hooks.ToArray()) {
                orig_OnPlayer inner = call;
                call = (s, p) => hook(inner, s, p);
            }
            call(self, player);
        }
    }
}
