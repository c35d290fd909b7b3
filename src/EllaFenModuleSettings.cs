/*
 * User settings of the mod, with its debug switches grouped under DebugTools. The host's set
 * command reaches them by dotted path, for example "set DebugTools.RubiksTestMode true".
 */
namespace Celeste.Mod.EllaFen.Settings {
    public class EllaFenModuleSettings : EverestModuleSettings {
        public DebugToolsSettings DebugTools { get; set; } = new DebugToolsSettings();
    }

    public class DebugToolsSettings {
        public RCMEnum_ShowUI RubiksShowDebugUI { get; set; } = RCMEnum_ShowUI.None;   //debug UI of the cube faces
        public bool RubiksTestMode { get; set; }                 //no scramble, and the cube is never judged solved
        public bool RubiksDontRecolorMirrorCubes { get; set; }   //mirror cubes keep the six face colours
    }
}
