/*
 * Entry point of the mod. The constructor records the instance in Instance, and Settings and
 * Session cast the base _Settings and _Session to the mod's own types, so both need a created
 * module. Unload calls DashController.Unload.
 */
using System;
using Celeste.Mod.EllaFen.Settings;

namespace Celeste.Mod.EllaFen {
    public class EllaFenModule : EverestModule {

        public static EllaFenModule Instance { get; private set; }

        public override Type SettingsType => typeof(EllaFenModuleSettings);
        public static EllaFenModuleSettings Settings => (EllaFenModuleSettings)Instance._Settings;

        public override Type SessionType => typeof(EllaFenModuleSession);
        public EllaFenModuleSession Session => (EllaFenModuleSession)_Session;

        public EllaFenModule() => Instance = this;

        public override void Load() { }

        public override void Unload() => DashController.Unload();
    }
}
