// Stand-in for the game's Monocle engine: textures are sizes and names only, and drawing one is
// written to the render log. Atlases read sizes from the mod's PNGs.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Monocle {
    public class MTexture {
        public string AtlasPath { get; }
        public int Width { get; }
        public int Height { get; }

        public MTexture(string path, int width, int height) {
            AtlasPath = path;
            Width = width;
            Height = height;
        }

        public MTexture GetSubtexture(int x, int y, int width, int height) => new MTexture($"{AtlasPath}[{x},{y},{width}x{height}]", width, height);

        public void Draw(Vector2 position) => Draw(position, Vector2.Zero, Color.White);
        public void Draw(Vector2 position, Vector2 origin, Color color) => Draw(position, origin, color, Vector2.One);
        public void Draw(Vector2 position, Vector2 origin, Color color, Vector2 scale) => Monocle.Draw.Record("texture", position - origin * scale, AtlasPath);
        public void DrawCentered(Vector2 position) => DrawCentered(position, Color.White, 1f);
        public void DrawCentered(Vector2 position, Color color, float scale) =>
            Monocle.Draw.Record("texture", position - new Vector2(Width, Height) * scale / 2, AtlasPath);
    }

    /// <summary>
    /// Paths come from PNG files under a folder (their size read from the file) and from the
    /// game's own art, which is blank here. Any other path throws, naming it.
    /// </summary>
    public class Atlas {
        private readonly Dictionary<string, MTexture> textures = new Dictionary<string, MTexture>(StringComparer.OrdinalIgnoreCase);

        public void AddGameArt(string path, int width, int height) => textures[path] = new MTexture(path, width, height);

        public void LoadFolder(string folder) {
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.png", SearchOption.AllDirectories)) {
                byte[] head = new byte[24];
                using (FileStream s = File.OpenRead(file)) s.ReadExactly(head, 0, 24);
                int width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                int height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                string path = Path.GetRelativePath(folder, file).Replace('\\', '/');
                path = path.Substring(0, path.Length - 4);
                textures[path] = new MTexture(path, width, height);
            }
        }

        public MTexture this[string path] => textures.TryGetValue(path ?? "", out MTexture t) ? t : throw new KeyNotFoundException($"No texture '{path}' in the atlas");
    }

    public class Sprite : Component {
        public Vector2 Position;
        public string Id { get; }
        public string CurrentAnimationID { get; private set; } = "";
        public float Width { get; }
        public float Height { get; }

        public Sprite(string id, float width, float height) : base(true, true) {
            Id = id;
            Width = width;
            Height = height;
        }

        public void Play(string id) {
            CurrentAnimationID = id;
            Engine.Output.WriteLine($"sprite {Id}: play {id}");
        }

        public override void Render() => Monocle.Draw.Record("sprite", Entity.Position + Position, Id + ":" + CurrentAnimationID);
    }

    /// <summary>The game's sprite bank holds no XML here: every id makes a blank 16x16 sprite.</summary>
    public class SpriteBank {
        public Sprite Create(string id) => new Sprite(id, 16, 16);
    }

    /// <summary>
    /// The host sets Held; each frame Update turns it into Check and, on the frame it goes down,
    /// Pressed.
    /// </summary>
    public class VirtualButton {
        public bool Held;
        public bool Check { get; private set; }
        public bool Pressed { get; private set; }

        public void Update() {
            Pressed = Held && !Check;
            Check = Held;
        }
    }
}
