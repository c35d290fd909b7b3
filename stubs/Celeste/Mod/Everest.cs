// Stand-in for the Everest mod loader: the module base class and the CustomEntity attribute.
using System;

namespace Celeste.Mod {
    public abstract class EverestModule {
        public virtual Type SettingsType => null;
        public virtual Type SessionType => null;
        public EverestModuleSettings _Settings { get; set; }
        public EverestModuleSession _Session { get; set; }

        public abstract void Load();
        public abstract void Unload();
    }

    public class EverestModuleSettings { }

    public class EverestModuleSession { }
}

namespace Celeste.Mod.Entities {
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEntityAttribute : Attribute {
        public string[] IDs;
        public CustomEntityAttribute(params string[] ids) => IDs = ids;
    }
}

namespace MonoMod.Utils {
    /// <summary>RubikCube imports this namespace of MonoMod; it calls nothing in it.</summary>
    public static class DynamicData { }
}
