// Stand-in for the game's Monocle engine: entities, components, colliders and the scene that runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Monocle {
    public class Component {
        public Entity Entity { get; internal set; }
        public bool Active;
        public bool Visible;

        public Component(bool active, bool visible) {
            Active = active;
            Visible = visible;
        }

        public Scene Scene => Entity?.Scene;
        public virtual void Update() { }
        public virtual void Render() { }
        public void RemoveSelf() => Entity?.Remove(this);
    }

    public abstract class Collider {
        public Vector2 Position;
        public abstract float Width { get; set; }
        public abstract float Height { get; set; }
        public Entity Entity { get; internal set; }

        public Rectangle Bounds {
            get {
                Vector2 at = (Entity?.Position ?? Vector2.Zero) + Position;
                return new Rectangle((int)Math.Floor(at.X), (int)Math.Floor(at.Y), (int)Width, (int)Height);
            }
        }
    }

    public class Hitbox : Collider {
        private float width, height;

        public Hitbox(float width, float height, float x = 0, float y = 0) {
            this.width = width;
            this.height = height;
            Position = new Vector2(x, y);
        }

        public override float Width { get => width; set => width = value; }
        public override float Height { get => height; set => height = value; }
    }

    public class Entity {
        public Vector2 Position;
        public bool Active = true;
        public bool Visible = true;
        public bool Collidable = true;
        public int Tag;
        public int Depth;
        public Scene Scene { get; private set; }

        private readonly List<Component> components = new List<Component>();
        private Collider collider;

        public Entity() { }
        public Entity(Vector2 position) => Position = position;

        public Collider Collider {
            get => collider;
            set {
                collider = value;
                if (value != null) value.Entity = this;
            }
        }

        public float X { get => Position.X; set => Position.X = value; }
        public float Y { get => Position.Y; set => Position.Y = value; }
        public float Width => collider?.Width ?? 0;
        public float Height => collider?.Height ?? 0;
        public float Left => Position.X + (collider?.Position.X ?? 0);
        public float Top => Position.Y + (collider?.Position.Y ?? 0);
        public Vector2 Center => collider == null ? Position : Position + collider.Position + new Vector2(collider.Width / 2, collider.Height / 2);

        public T SceneAs<T>() where T : Scene => Scene as T;

        /// <summary>
        /// Only sets Scene and tells no component, whereas Monocle's Entity.Added also calls
        /// EntityAdded on each component, and its Removed likewise calls EntityRemoved.
        /// </summary>
        public virtual void Added(Scene scene) => Scene = scene;
        public virtual void Awake(Scene scene) { }
        public virtual void Removed(Scene scene) => Scene = null;

        public virtual void Update() {
            foreach (Component c in components.ToList())
                if (c.Active && c.Entity == this) c.Update();
        }

        public virtual void Render() {
            foreach (Component c in components.ToList())
                if (c.Visible) c.Render();
        }

        public void Add(Component component) {
            component.Entity = this;
            components.Add(component);
        }

        public void Remove(Component component) {
            components.Remove(component);
            component.Entity = null;
        }

        public void RemoveSelf() => Scene?.Remove(this);

        public bool CollideRect(Rectangle rect) {
            if (!Collidable || collider == null) return false;
            Rectangle b = collider.Bounds;
            return b.Right > rect.Left && b.Left < rect.Right && b.Bottom > rect.Top && b.Top < rect.Bottom;
        }

        public bool CollideCheck(Entity other) => other != this && other.Collidable && other.collider != null && CollideRect(other.collider.Bounds);
    }

    /// <summary>
    /// Runs an iterator one step a frame: null waits a frame, a float waits that many seconds and
    /// a nested IEnumerator runs to its end first.
    /// </summary>
    public class Coroutine : Component {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly bool remove_on_complete;
        private float wait;

        public Coroutine(IEnumerator routine, bool removeOnComplete = true) : base(true, false) {
            stack.Push(routine);
            remove_on_complete = removeOnComplete;
        }

        public override void Update() {
            if (wait > 0) {
                wait -= Engine.DeltaTime;
                if (wait > 0) return;
            }
            while (stack.Count > 0) {
                IEnumerator now = stack.Peek();
                if (!now.MoveNext()) {
                    stack.Pop();
                    continue;
                }
                if (now.Current is IEnumerator inner) {
                    stack.Push(inner);
                    continue;
                }
                if (now.Current is float f) wait = f;
                else if (now.Current is int i) wait = i;
                return;
            }
            Active = false;
            if (remove_on_complete) RemoveSelf();
        }
    }

    public class EntityList : IEnumerable<Entity> {
        private readonly Scene scene;
        private readonly List<Entity> entities = new List<Entity>();
        private readonly List<Entity> to_add = new List<Entity>();
        private readonly List<Entity> to_remove = new List<Entity>();

        internal EntityList(Scene scene) => this.scene = scene;

        public int Count => entities.Count;

        internal void Add(Entity entity) {
            if (!to_add.Contains(entity) && !entities.Contains(entity)) to_add.Add(entity);
            to_remove.Remove(entity);
        }

        internal void Remove(Entity entity) {
            if (to_add.Remove(entity)) return;
            if (entities.Contains(entity) && !to_remove.Contains(entity)) to_remove.Add(entity);
        }

        /// <summary>
        /// Removals first, then every new entity joins the list, then each gets Added and, after
        /// all of them, Awake.
        /// </summary>
        public void UpdateLists() {
            while (to_add.Count > 0 || to_remove.Count > 0) {
                List<Entity> removing = to_remove.ToList();
                to_remove.Clear();
                foreach (Entity e in removing) {
                    entities.Remove(e);
                    e.Removed(scene);
                }
                List<Entity> adding = to_add.ToList();
                to_add.Clear();
                entities.AddRange(adding);
                foreach (Entity e in adding) e.Added(scene);
                foreach (Entity e in adding) if (e.Scene == scene) e.Awake(scene);
            }
        }

        public List<T> FindAll<T>() where T : Entity => entities.OfType<T>().Where(e => !to_remove.Contains(e)).ToList();
        public T FindFirst<T>() where T : Entity => FindAll<T>().FirstOrDefault();

        public IEnumerator<Entity> GetEnumerator() => entities.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Tracker {
        private readonly Scene scene;
        internal Tracker(Scene scene) => this.scene = scene;
        /// <summary>
        /// Returns the first entity of type T found among all entities, for any type; Monocle's
        /// Tracker holds only types marked as tracked and fails when asked for any other.
        /// </summary>
        public T GetEntity<T>() where T : Entity => scene.Entities.FindFirst<T>();
    }

    public class Scene {
        public EntityList Entities { get; }
        public Tracker Tracker { get; }
        public bool Paused;

        public Scene() {
            Entities = new EntityList(this);
            Tracker = new Tracker(this);
        }

        public void Add(Entity entity) => Entities.Add(entity);
        public void Remove(Entity entity) => Entities.Remove(entity);

        public bool CollideCheck<T>(Vector2 point) where T : Entity {
            foreach (T e in Entities.FindAll<T>())
                if (e.Collidable && e.Collider != null && e.Collider.Bounds.Contains((int)Math.Floor(point.X), (int)Math.Floor(point.Y))) return true;
            return false;
        }

        /// <summary>
        /// One frame: pending adds and removals, then every active entity (only PauseUpdate ones
        /// while paused), then the lists again.
        /// </summary>
        public virtual void Update() {
            Entities.UpdateLists();
            foreach (Entity e in Entities)
                if (e.Active && e.Scene == this && (!Paused || (e.Tag & Celeste.Tags.PauseUpdate) != 0)) e.Update();
            Entities.UpdateLists();
        }

        /// <summary>
        /// World entities from the deepest up, then HUD entities; see Draw for what is kept.
        /// </summary>
        public virtual void Render(Vector2 camera) {
            Draw.Begin(camera);
            foreach (Entity e in Entities.Where(e => (e.Tag & Celeste.Tags.HUD) == 0).OrderByDescending(e => e.Depth))
                if (e.Visible) e.Render();
            Draw.IsHud = true;
            foreach (Entity e in Entities.Where(e => (e.Tag & Celeste.Tags.HUD) != 0))
                if (e.Visible) e.Render();
            Draw.IsHud = false;
        }
    }

    public static class Engine {
        /// <summary>
        /// A fixed frame time of one sixtieth of a second, so 60 updates make one second; in
        /// Monocle DeltaTime is set every frame from the elapsed time and the time-rate
        /// multipliers.
        /// </summary>
        public static float DeltaTime = 1f / 60f;
        /// <summary>Where sounds, dialog boxes and other events of the stand-in are printed.</summary>
        public static System.IO.TextWriter Output = Console.Out;
    }
}
