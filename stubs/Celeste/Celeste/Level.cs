// Stand-in for the game: the map, its rooms and the Level scene that loads a room's entities,
// teleports and reloads. LoadLevel runs through the hooks of On.Celeste.Level.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste {
    public class EntityData {
        public int ID;
        public string Name;
        public LevelData Level;
        public Vector2 Position;
        public int Width, Height;
        public Dictionary<string, string> Values = new Dictionary<string, string>();

        public string Attr(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public bool Bool(string key, bool defaultValue = false) => Values.TryGetValue(key, out string v) ? bool.Parse(v) : defaultValue;
        public float Float(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public int Int(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    }

    public class LevelData {
        public string Name;
        public Rectangle Bounds;
        public List<EntityData> Entities = new List<EntityData>();
        public Vector2 Position => new Vector2(Bounds.X, Bounds.Y);
    }

    public class MapData {
        public List<LevelData> Levels = new List<LevelData>();
        /// <summary>
        /// Throws for a missing room, whereas the game's MapData.Get returns null.
        /// </summary>
        public LevelData Get(string name) => Levels.FirstOrDefault(l => l.Name == name) ?? throw new KeyNotFoundException($"No room '{name}' in the map");
    }

    public class Session {
        public MapData MapData;
        public string Level;
        public bool GrabbedGolden;
        public HashSet<string> Flags = new HashSet<string>();

        public Session(MapData map, string level) {
            MapData = map;
            Level = level;
        }

        public LevelData LevelData => MapData.Get(Level);
        public bool GetFlag(string flag) => Flags.Contains(flag);

        public void SetFlag(string flag, bool setTo = true) {
            if (setTo) Flags.Add(flag);
            else Flags.Remove(flag);
        }
    }

    public class SaveData {
        public static SaveData Instance = new SaveData();
        public string Name = "Madeline";
    }

    public class Camera {
        public Vector2 Position;
    }

    public class Level : Scene {
        /// <summary>Builders of the mods' entities by map name, filled by the loader.</summary>
        public static Dictionary<string, Func<EntityData, Vector2, Entity>> EntityLoaders = new Dictionary<string, Func<EntityData, Vector2, Entity>>();

        public Session Session;
        public Camera Camera = new Camera();
        public ParticleSystem ParticlesFG = new ParticleSystem();
        public Rectangle Bounds;
        private readonly List<Action> end_of_frame = new List<Action>();

        public Level(Session session) => Session = session;

        public void LoadLevel(Player.IntroTypes playerIntro, bool isFromLoader = false) => On.Celeste.Level.Run(this, playerIntro, isFromLoader);

        /// <summary>
        /// Unloads every entity, then adds the player at the room's spawn together with the room's
        /// entities and, after them, its triggers, so all are Added before any Awake.
        /// </summary>
        internal void orig_LoadLevel(Player.IntroTypes playerIntro, bool isFromLoader) {
            foreach (Entity e in Entities) Remove(e);
            Entities.UpdateLists();
            LevelData room = Session.LevelData;
            Bounds = room.Bounds;
            Engine.Output.WriteLine($"load room {room.Name} ({playerIntro}{(isFromLoader ? ", from loader" : "")})");
            EntityData spawn = room.Entities.FirstOrDefault(d => d.Name == "player");
            Add(new Player(room.Position + (spawn?.Position ?? Vector2.Zero)));
            List<Entity> built = new List<Entity>();
            foreach (EntityData data in room.Entities.Where(d => d.Name != "player")) {
                Entity e = data.Name == "goldenBerry" ? new Strawberry(data, room.Position)
                    : EntityLoaders.TryGetValue(data.Name, out var load) ? load(data, room.Position) : null;
                if (e == null) Engine.Output.WriteLine("unknown entity " + data.Name);
                else built.Add(e);
            }
            foreach (Entity e in built.OrderBy(e => e is Trigger)) Add(e);
            Entities.UpdateLists();
            FollowPlayer();
        }

        /// <summary>Done at the end of the frame, as the game does.</summary>
        public void TeleportTo(Player player, string nextLevel, Player.IntroTypes introType) => end_of_frame.Add(() => {
            Session.Level = nextLevel;
            LoadLevel(introType);
        });

        public void Reload() => LoadLevel(Player.IntroTypes.Respawn);

        public override void Update() {
            base.Update();
            List<Action> actions = end_of_frame.ToList();
            end_of_frame.Clear();
            foreach (Action a in actions) a();
            FollowPlayer();
        }

        private void FollowPlayer() {
            Player p = Tracker.GetEntity<Player>();
            Vector2 at = (p?.Center ?? new Vector2(Bounds.Center.X, Bounds.Center.Y)) - new Vector2(Draw.WIDTH / 2, Draw.HEIGHT / 2);
            Camera.Position = new Vector2(MathHelper.Clamp(at.X, Bounds.Left, Math.Max(Bounds.Left, Bounds.Right - Draw.WIDTH)), MathHelper.Clamp(at.Y, Bounds.Top, Math.Max(Bounds.Top, Bounds.Bottom - Draw.HEIGHT)));
        }

        public void Render() => Render(Camera.Position);
    }
}
