using Monocle;

namespace Celeste.Mod.EllaFen._Lani {
    //a hook of the player's; LaniHookStopTrigger removes them all
    internal class LaniHook : Entity { }
}
