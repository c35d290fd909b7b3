/*
 * Starts a fresh game for each test and keeps everything it prints. It releases every input
 * button, unloads the previous module, builds a host at the mod's root, loads the mod and then a
 * map built from room JSON, and runs the script. Helpers write room and dash-scheme JSON and read
 * back the draw log, single pixels or lit areas of the rendered frame. Parallel tests are turned
 * off because the module instance, input buttons and draw buffers are static and shared.
 */
using System.IO;
using System.Linq;
using Celeste.Mod.EllaFen.Example;
using Microsoft.Xna.Framework;
using Monocle;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Celeste.Mod.EllaFen.Tests {
    /// <summary>
    /// Plays a map through the example host, as the README's start command does, and keeps what
    /// it printed.
    /// </summary>
    internal class Play {
        public Host Host { get; }
        public StringWriter Output { get; } = new StringWriter();

        /// <summary>
        /// Climbs from the test binaries' directory, one parent at a time, to the first folder that
        /// holds everest.yaml.
        /// </summary>
        public static string ModRoot {
            get {
                string dir = System.AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "everest.yaml"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>rooms: JSON objects of rooms; script: commands, run after the mod loads.</summary>
        public Play(string rooms, string script = "") {
            // Input buttons are static, so a button left held by the last test's script would
            // otherwise still be held here.
            foreach (VirtualButton b in Input.All) b.Held = false;
            EllaFenModule.Instance?.Unload();   //the last test's game closes, and its hooks with it
            Host = new Host(ModRoot, Output);
            Host.LoadMod();
            Host.LoadMap("{\"rooms\":[" + rooms + "]}");
            Host.Run(script);
        }

        /// <summary>
        /// Example: Room("a", "") gives a 320x180 room at x 0 holding only the player at (40,170).
        /// A comma is added only when entities is non-empty, and x lets a second room sit beside
        /// the first, as x 400 does.
        /// </summary>
        public static string Room(string name, string entities, int x = 0) =>
            $"{{\"name\":\"{name}\",\"x\":{x},\"y\":0,\"width\":320,\"height\":180,\"entities\":[{{\"id\":1,\"name\":\"player\",\"x\":40,\"y\":170}}{(entities == "" ? "" : ",")}{entities}]}}";

        //a RubikDashSchemeEntity: every direction None but those given as "Right=Right Clockwise" or "Up=Change direction"
        public static string Scheme(int id, string scheme, string name, params string[] dashes) {
            // Each of the eight directions gets a dashX attribute. An axis turn also gets
            // dashXDirection.
            string attrs = "";
            foreach (string dir in new[] { "Up", "Down", "Left", "Right", "UpLeft", "UpRight", "DownLeft", "DownRight" }) {
                // The "=" in the prefix keeps "Up=" from matching "UpLeft=...".
                string given = dashes.FirstOrDefault(d => d.StartsWith(dir + "="));
                string action = given == null ? "None" : given.Substring(dir.Length + 1);
                string turn = action.Split(' ')[0];
                // Example: "Right=Right Clockwise" gives action "Right Clockwise" and turn
                // "Right", which parses as an axis, so dashRight is "Right" and dashRightDirection
                // is "Clockwise". "Up=Change direction" has turn "Change", which is not an axis,
                // so dashUp is "Change direction" and no direction attribute is written.
                bool is_axis = action != "None" && System.Enum.TryParse<RCMEnum_AxisType>(turn, out _);
                attrs += $",\"dash{dir}\":\"{(is_axis ? turn : action)}\"" + (is_axis ? $",\"dash{dir}Direction\":\"{action.Split(' ')[1]}\"" : "");
            }
            return $"{{\"id\":{id},\"name\":\"EllaFen/RubikDashSchemeEntity\",\"x\":0,\"y\":0,\"scheme\":\"{scheme}\",\"name\":\"{name}\"{attrs}}}";
        }

        public void Run(string script) => Host.Run(script);
        public Level Level => Host.Level;
        public EllaFenModuleSession Session => EllaFenModule.Instance.Session;
        public T First<T>() where T : Entity => Level.Entities.FindFirst<T>();
        public string Printed => Output.ToString();

        /// <summary>
        /// Returns every draw call made for one frame, one per line, in the order they were logged.
        /// </summary>
        public string Render() {
            Level.Render();
            return string.Join("\n", Draw.Log);
        }

        /// <summary>
        /// The frame is stored row by row, so (x, y) is at y * WIDTH + x.
        /// </summary>
        public Color Pixel(int x, int y) => Draw.Frame[y * Draw.WIDTH + x];

        //how many pixels of the world frame are not black, in a square around a room point
        public int LitAround(Vector2 at, int radius) {
            Level.Render();
            int lit = 0;
            // The square runs from at - radius inclusive to at + radius exclusive. For example,
            // radius 2 at (10,10) checks x and y from 8 to 11, so 16 pixels. Points outside the
            // frame are skipped.
            for (int x = (int)at.X - radius; x < at.X + radius; x++)
                for (int y = (int)at.Y - radius; y < at.Y + radius; y++)
                    if (x >= 0 && y >= 0 && x < Draw.WIDTH && y < Draw.HEIGHT && Draw.Frame[y * Draw.WIDTH + x] != Color.Black) lit++;
            return lit;
        }
    }
}
