/*
 * Runs the mod from the command line instead of the game. LoadMod reads the first everest.yaml
 * entry and loads that assembly. It maps each CustomEntity ID to a builder in Level.EntityLoaders
 * and creates the module with fresh settings and session. LoadMap turns a JSON room list into
 * MapData, and Run and Exec then drive one shared Level through script commands. A "room" command
 * creates that Level, so it must come after LoadMod and LoadMap and before any command that uses
 * Level or Player. Game time moves only through Step, which updates the input buttons and then the
 * level once per frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;
using YamlDotNet.Serialization;

namespace Celeste.Mod.EllaFen.Example {
    /// <summary>
    /// The game's part: loads the mod that everest.yaml names, builds rooms from a JSON map and
    /// plays script commands a line each, 60 frames a second.
    /// </summary>
    public class Host {
        public string ModRoot { get; }
        public EverestModule Module { get; private set; }
        public MapData Map { get; private set; }
        public Level Level { get; private set; }
        public TextWriter Output { get; }

        public Host(string mod_root, TextWriter output) {
            ModRoot = mod_root;
            Output = output;
            // Code such as Audio.Play, Textbox.Say and Level's room loading writes to
            // Engine.Output, so pointing it at the same writer keeps those lines in order with the
            // host's own output.
            Engine.Output = output;
        }

        /// <summary>
        /// Null until a "room" command has created the Level, so commands that use the player
        /// before then throw.
        /// </summary>
        public Player Player => Level?.Tracker.GetEntity<Player>();

        public void LoadMod() {
            // Only the first entry of everest.yaml is read, and its DLL path is taken as relative
            // to the mod folder.
            List<Dictionary<string, object>> yaml = new DeserializerBuilder().Build().Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(Path.Combine(ModRoot, "everest.yaml")));
            string dll = Path.GetFullPath(Path.Combine(ModRoot, (string)yaml[0]["DLL"]));
            string name = Path.GetFileNameWithoutExtension(dll);
            // An assembly already loaded under the same simple name is reused rather than loaded
            // again from the file, so the mod's types exist only once in the process.
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.LoadFrom(dll);

            Dialog.Load(Path.Combine(ModRoot, "Dialog", "English.txt"));
            GFX.LoadMod(ModRoot);
            // Each ID of each CustomEntity attribute gets a builder, and the same ID on a later
            // type replaces the earlier one. The lambda captures this iteration's type, so each
            // builder creates its own class.
            foreach (Type type in assembly.GetTypes())
                foreach (CustomEntityAttribute attr in type.GetCustomAttributes<CustomEntityAttribute>())
                    foreach (string id in attr.IDs)
                        Level.EntityLoaders[id] = (data, offset) => Build(type, data, offset);

            // The first EverestModule subclass found is created, and EllaFenModule's constructor
            // records itself in Instance. Settings and session get fresh instances of the module's
            // declared types before Load runs, so Load can already read them.
            Module = (EverestModule)Activator.CreateInstance(assembly.GetTypes().First(t => t.IsSubclassOf(typeof(EverestModule))));
            Module._Settings = (EverestModuleSettings)Activator.CreateInstance(Module.SettingsType);
            Module._Session = (EverestModuleSession)Activator.CreateInstance(Module.SessionType);
            Module.Load();
            Output.WriteLine($"loaded {yaml[0]["Name"]} from {Path.GetRelativePath(ModRoot, dll)}");
        }

        /// <summary>
        /// Needs a public constructor taking (EntityData, Vector2). Activator wraps an exception
        /// thrown inside that constructor in TargetInvocationException, so the inner exception is
        /// rethrown to report the entity's own error.
        /// </summary>
        private static Entity Build(Type type, EntityData data, Vector2 offset) {
            try {
                return (Entity)Activator.CreateInstance(type, data, offset);
            } catch (TargetInvocationException e) {
                throw e.InnerException;
            }
        }

        /// <summary>{"rooms":[{"name","x","y","width","height","entities":[{"id","name","x","y",…}]}]}</summary>
        public void LoadMap(string json) {
            // Each call starts a new MapData, which drops any rooms from an earlier call.
            Map = new MapData();
            foreach (JsonElement r in JsonDocument.Parse(json).RootElement.GetProperty("rooms").EnumerateArray()) {
                LevelData room = new LevelData {
                    Name = r.GetProperty("name").GetString(),
                    Bounds = new Rectangle(r.GetProperty("x").GetInt32(), r.GetProperty("y").GetInt32(), r.GetProperty("width").GetInt32(), r.GetProperty("height").GetInt32())
                };
                foreach (JsonElement e in r.GetProperty("entities").EnumerateArray()) {
                    EntityData data = new EntityData { Level = room };
                    foreach (JsonProperty p in e.EnumerateObject()) {
                        // Non-string values keep their raw JSON text, so 12.5 becomes "12.5" and
                        // true becomes "true", which EntityData.Float and EntityData.Bool parse
                        // back later.
                        string value = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                        switch (p.Name) {
                            // The id must be a JSON integer, because GetInt32 throws on anything
                            // else.
                            case "id": data.ID = p.Value.GetInt32(); break;
                            case "name": if (data.Name == null) data.Name = value; else data.Values["name"] = value; break;   //a second "name" is the attribute
                            // x and y are relative to the room; orig_LoadLevel adds the room's
                            // position when it builds the entity.
                            case "x": data.Position.X = p.Value.GetSingle(); break;
                            case "y": data.Position.Y = p.Value.GetSingle(); break;
                            // width and height go to fields rather than Values, so Attr("width")
                            // returns its default.
                            case "width": data.Width = p.Value.GetInt32(); break;
                            case "height": data.Height = p.Value.GetInt32(); break;
                            default: data.Values[p.Name] = value; break;
                        }
                    }
                    room.Entities.Add(data);
                }
                Map.Levels.Add(room);
            }
        }

        public void Run(string script) {
            // Splits on '\n' only; the '\r' left by CRLF line ends is removed by the Trim in Exec.
            foreach (string line in script.Split('\n')) Exec(line);
        }

        public void Step(int frames) {
            // Buttons update before the level in each frame, so entities see what hold, release
            // and press set since the previous frame.
            for (int i = 0; i < frames; i++) {
                Input.Update();
                Level.Update();
            }
        }

        /// <summary>One script command; blank lines and '#' comments do nothing.</summary>
        public void Exec(string line) {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) return;
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // rest is the line after the command word, so name and screenshot can take text with
            // spaces: "name Ella Fen" gives "Ella Fen". words[0] always exists because blank lines
            // have already returned.
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0]) {
                case "name": SaveData.Instance.Name = rest; break;
                // The value is only the third word, so it cannot contain spaces.
                case "set": SetSetting(words[1], words[2]); break;
                case "room": EnterRoom(words[1]); break;
                // Coordinates are relative to the room's top-left corner and are parsed with the
                // invariant culture. In a room at (320, 0), "at 8 16" puts the player at (328,
                // 16).
                case "at": Player.Position = Level.Session.LevelData.Position + new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
                case "wait": Step(int.Parse(words[1])); break;
                case "dash": Player.Dash(Direction(words[1])); break;
                case "hold": Button(words[1]).Held = true; break;
                case "release": Button(words[1]).Held = false; break;
                // The button is held for exactly one frame and then released, whereas hold and
                // release keep their state until changed.
                case "press":
                    Button(words[1]).Held = true;
                    Step(1);
                    Button(words[1]).Held = false;
                    break;
                case "die": Player.Die(); break;
                case "pause": Level.Paused = true; break;
                case "unpause": Level.Paused = false; break;
                case "session": PrintSession(); break;
                case "savequit": SaveAndQuit(); break;
                case "entities":
                    // Positions are printed relative to the room, with at most one decimal.
                    foreach (Entity e in Level.Entities) Output.WriteLine($"{e.GetType().Name} ({e.X - Level.Bounds.X:0.#},{e.Y - Level.Bounds.Y:0.#})");
                    break;
                case "render":
                    Level.Render();
                    foreach (string s in Draw.Log) Output.WriteLine(s);
                    break;
                case "screenshot":
                    Level.Render();
                    // Draw.SavePPM writes Draw.Frame to the file path given in rest.
                    Draw.SavePPM(rest);
                    Output.WriteLine("screenshot " + rest);
                    break;
                // An unknown command throws, which ends Run at that line.
                default: throw new ArgumentException("unknown command: " + line);
            }
        }

        private void EnterRoom(string name) {
            // The first room builds the Level and loads it as a respawn from the loader. Later
            // rooms reuse the same Level and Session with a transition intro, so session flags and
            // GrabbedGolden carry across rooms.
            if (Level == null) {
                Level = new Level(new Session(Map, name));
                Level.LoadLevel(Player.IntroTypes.Respawn, true);
            } else {
                Level.Session.Level = name;
                Level.LoadLevel(Player.IntroTypes.Transition);
            }
        }

        //a dotted path of the module's settings, e.g. DebugTools.RubiksShowDebugUI
        private void SetSetting(string path, string value) {
            object target = Module._Settings;
            string[] names = path.Split('.');
            // Every name but the last is followed as a property: for DebugTools.RubiksShowDebugUI
            // the target becomes the settings' DebugTools object. A name that matches no property
            // leaves GetProperty returning null, and the call then throws.
            for (int i = 0; i < names.Length - 1; i++) target = target.GetType().GetProperty(names[i]).GetValue(target);
            PropertyInfo prop = target.GetType().GetProperty(names[^1]);
            // Enums are parsed by member name, case-sensitively. Other types go through
            // Convert.ChangeType with the invariant culture, so "true" sets a bool and "1.5" a
            // float.
            prop.SetValue(target, prop.PropertyType.IsEnum ? Enum.Parse(prop.PropertyType, value) : Convert.ChangeType(value, prop.PropertyType, CultureInfo.InvariantCulture));
        }

        private static Vector2 Direction(string name) {
            Vector2 v = Vector2.Zero;
            // An Up or Down prefix sets Y and a Left or Right suffix sets X: "UpLeft" gives (-1,
            // -1) and "Right" gives (1, 0). The diagonal is not normalised here; Player.Dash
            // normalises it for the aim.
            if (name.StartsWith("Up")) v.Y = -1;
            if (name.StartsWith("Down")) v.Y = 1;
            if (name.EndsWith("Left")) v.X = -1;
            if (name.EndsWith("Right")) v.X = 1;
            if (v == Vector2.Zero) throw new ArgumentException("unknown direction: " + name);
            return v;
        }

        /// <summary>
        /// Names are matched exactly and in lower case.
        /// </summary>
        private static VirtualButton Button(string name) => name switch {
            "talk" => Input.Talk,
            "dash" => Input.Dash,
            "menuup" => Input.MenuUp,
            "menudown" => Input.MenuDown,
            "menuleft" => Input.MenuLeft,
            "menuright" => Input.MenuRight,
            _ => throw new ArgumentException("unknown button: " + name)
        };

        /// <summary>
        /// Serialises the mod session's public properties with YamlDotNet's default serializer.
        /// </summary>
        public string SessionYaml() => new SerializerBuilder().Build().Serialize(Module._Session);

        private void PrintSession() {
            Output.Write(SessionYaml());
            // Flags print in the HashSet's enumeration order.
            Output.WriteLine($"flags: [{string.Join(", ", Level.Session.Flags)}]");
            Output.WriteLine($"golden: {Level.Session.GrabbedGolden}");
        }

        //the mod session goes through YAML and back, and the room loads again from the loader
        private void SaveAndQuit() {
            // Only what survives the YAML round trip stays in the mod session, and the game
            // Session, including its flags, is not touched. The room then reloads as a respawn,
            // which puts the player back at the room's spawn.
            string yaml = SessionYaml();
            Module._Session = (EverestModuleSession)new DeserializerBuilder().Build().Deserialize(yaml, Module.SessionType);
            Output.WriteLine("save & quit, continue");
            Level.LoadLevel(Player.IntroTypes.Respawn, true);
        }
    }
}
