/*
 * Per-session state of the mod: points, a record per cube keyed by cube id, and the seed options.
 * The host serialises it to YAML and back on save and quit, so only public settable properties
 * survive.
 */
using System.Collections.Generic;

namespace Celeste.Mod.EllaFen {
    /// <summary>
    /// Saved with the game's session, so everything here is public and settable.
    /// </summary>
    public class EllaFenModuleSession : EverestModuleSession {
        public int Points { get; set; }
        public Dictionary<string, CubeSessionInfo> CubeInfo { get; set; } = new Dictionary<string, CubeSessionInfo>();   //by cube id
        public string Seed { get; set; }
        public int SeedID { get; set; }
        public bool HideSeed { get; set; }
        public bool RerollSeedOnDeath { get; set; }
        public bool RerollSeedOnSolve { get; set; }
    }

    public class CubeSessionInfo {
        public string GetSeed { get; set; }          //seed the cube was scrambled with
        public bool isCubeSolved { get; set; }
        public JournalSession GetJournal { get; set; }
    }
}
