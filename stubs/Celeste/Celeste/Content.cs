// Stand-in for the game: dialog from the mod's Dialog/English.txt, the font, the texture atlases,
// input buttons, sounds, dialog boxes, particles and the talk component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste {
    public static class Tags {
        /// <summary>
        /// Plain int tags here, where the game's Tags are BitTag objects.
        /// </summary>
        public const int HUD = 1, PauseUpdate = 2;
    }

    public static class Dialog {
        private static readonly Dictionary<string, string> lines = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>KEY= text lines; '#' starts a comment; other lines continue the last key.</summary>
        public static void Load(string file) {
            string key = null;
            foreach (string line in File.ReadAllLines(file)) {
                Match m = Regex.Match(line, @"^\s*([A-Za-z0-9_]+)\s*=(.*)$");
                if (m.Success) lines[key = m.Groups[1].Value] = m.Groups[2].Value.Trim();
                else if (key != null && line.Trim() != "" && !line.TrimStart().StartsWith("#")) lines[key] += "\n" + line.Trim();
            }
        }

        public static bool Has(string id) => lines.ContainsKey(id);
        public static string Get(string id, object language = null) => lines.TryGetValue(id, out string s) ? s : "[" + id + "]";
    }

    public static class ActiveFont {
        public const float CHAR_WIDTH = 30f, LINE_HEIGHT = 60f;

        /// <summary>
        /// Every character, a newline included, counts the same width on a single line, whereas the
        /// game's font measures each glyph and each line.
        /// </summary>
        public static Vector2 Measure(string text) => new Vector2(text.Length * CHAR_WIDTH, LINE_HEIGHT);

        public static void Draw(string text, Vector2 position, Vector2 justify, Vector2 scale, Color color) =>
            Monocle.Draw.Record("text", position - justify * Measure(text) * scale, $"\"{text}\" x{scale.X:0.##} #{color.R:X2}{color.G:X2}{color.B:X2}{color.A:X2}");

        /// <summary>
        /// The stroke width and colour are ignored, so an outlined text logs like a plain one,
        /// whereas the game draws the outline.
        /// </summary>
        public static void DrawOutline(string text, Vector2 position, Vector2 justify, Vector2 scale, Color color, float stroke, Color strokeColor) =>
            Draw(text, position, justify, scale, color);
    }

    public static class GFX {
        public static Atlas Game = new Atlas(), Gui = new Atlas();
        public static SpriteBank SpriteBank = new SpriteBank();

        static GFX() {
            Game.AddGameArt("objects/heartdoor/mist", 320, 320);
            Game.AddGameArt("objects/heartdoor/edge", 8, 8);
            Game.AddGameArt("objects/heartdoor/top", 8, 8);
            Gui.AddGameArt("controls/keyboard/oemquestion", 64, 64);
        }

        /// <summary>Adds the PNGs of a mod folder's Graphics/Atlases/Gameplay and Gui.</summary>
        public static void LoadMod(string modRoot) {
            Game.LoadFolder(Path.Combine(modRoot, "Graphics", "Atlases", "Gameplay"));
            Gui.LoadFolder(Path.Combine(modRoot, "Graphics", "Atlases", "Gui"));
        }
    }

    public static class Input {
        public enum PrefixMode { Latest, Attached }

        public static VirtualButton Talk = new VirtualButton(), Dash = new VirtualButton();
        public static VirtualButton MenuUp = new VirtualButton(), MenuDown = new VirtualButton(), MenuLeft = new VirtualButton(), MenuRight = new VirtualButton();

        public static IEnumerable<VirtualButton> All => new[] { Talk, Dash, MenuUp, MenuDown, MenuLeft, MenuRight };

        public static void Update() {
            foreach (VirtualButton b in All) b.Update();
        }

        /// <summary>No bindings here: always the fallback texture.</summary>
        public static MTexture GuiButton(VirtualButton button, PrefixMode mode, string fallback) => GFX.Gui[fallback];
    }

    public static class Audio {
        public static void Play(string path) => Engine.Output.WriteLine("sound: " + path);
    }

    public static class Textbox {
        /// <summary>
        /// Logs the line and yields once, whereas the game opens a dialog box and waits for the
        /// player to close it.
        /// </summary>
        public static IEnumerator Say(string dialog) {
            Engine.Output.WriteLine($"dialog {dialog}: {Dialog.Get(dialog)}");
            yield return null;
        }
    }

    public class ParticleType { }

    public static class ParticleTypes {
        public static ParticleType SparkyDust = new ParticleType();
    }

    public static class HeartGemDoor {
        public static ParticleType P_Shimmer = new ParticleType(), P_Slice = new ParticleType();
    }

    public class ParticleSystem {
        public int Emitted;
        /// <summary>
        /// Only counts the calls; no particle is made or drawn.
        /// </summary>
        public void Emit(ParticleType type, Vector2 position) => Emitted++;
        public void Emit(ParticleType type, Vector2 position, Color color) => Emitted++;
    }

    /// <summary>
    /// Talk pressed while the player, in its normal state, overlaps Bounds (relative to the
    /// entity). The player's facing is not modelled.
    /// </summary>
    public class TalkComponent : Component {
        public class TalkComponentUI : Entity { }

        public Rectangle Bounds;
        public Vector2 DrawAt;
        public Action<Player> OnTalk;
        public bool PlayerMustBeFacing = true;
        public TalkComponentUI UI = new TalkComponentUI();

        public TalkComponent(Rectangle bounds, Vector2 drawAt, Action<Player> onTalk) : base(true, true) {
            Bounds = bounds;
            DrawAt = drawAt;
            OnTalk = onTalk;
        }

        public override void Update() {
            Player p = Scene.Tracker.GetEntity<Player>();
            Rectangle area = new Rectangle((int)Entity.X + Bounds.X, (int)Entity.Y + Bounds.Y, Bounds.Width, Bounds.Height);
            if (p != null && !p.Dead && p.StateMachine.State == Player.StNormal && Input.Talk.Pressed && p.CollideRect(area)) OnTalk(p);
        }
    }
}
