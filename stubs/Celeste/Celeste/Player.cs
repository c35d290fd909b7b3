// Stand-in for the game: the player, solids, triggers and the golden strawberry. There is no
// physics: the player stands where it is put, and a dash is its start and what it hits.
using System;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste {
    public enum DashCollisionResults { Rebound, NormalCollision, NormalOverride, Bounce, Ignore }

    public class StateMachine {
        public int State;
    }

    public class Player : Entity {
        public enum IntroTypes { Transition, Respawn }
        public const int StNormal = 0, StRedDash = 5, StDummy = 11, StStarFly = 19;

        public Vector2 Speed;
        public bool Dead;
        public StateMachine StateMachine = new StateMachine();
        public Vector2? OverrideDashDirection;
        private Vector2 lastAim = Vector2.UnitX;

        public Player(Vector2 position) : base(position) {
            Collider = new Hitbox(8, 11, -4, -11);
        }

        public void DashBegin() => On.Celeste.Player.Run(this);

        internal void orig_DashBegin() => Speed = (OverrideDashDirection ?? lastAim) * 240f;

        /// <summary>
        /// Aims, begins the dash, then hands the dash to a solid touching the player on that side.
        /// </summary>
        public void Dash(Vector2 direction) {
            lastAim = Vector2.Normalize(direction);
            DashBegin();
            foreach (Vector2 side in new[] { new Vector2(Math.Sign(direction.X), 0), new Vector2(0, Math.Sign(direction.Y)) }) {
                if (side == Vector2.Zero) continue;
                Position += side;
                Solid hit = Scene.Entities.FindAll<Solid>().Find(s => s.OnDashCollide != null && CollideCheck(s));
                Position -= side;
                if (hit == null) continue;
                DashCollisionResults result = hit.OnDashCollide(this, side);
                Engine.Output.WriteLine($"dash into {hit.GetType().Name}: {result}");
                if (result == DashCollisionResults.Rebound) Speed = -side * 120f;
                if (result == DashCollisionResults.Bounce) Speed = new Vector2(-side.X * 120f, -120f);
                return;
            }
        }

        /// <summary>
        /// Takes no direction and reloads the room at once, whereas the game's Die takes a
        /// direction, leaves a dead body and reloads only after its animation.
        /// </summary>
        public void Die() {
            Dead = true;
            Engine.Output.WriteLine("player died");
            SceneAs<Level>().Reload();
        }

        /// <summary>Triggers are entered, stayed in and left here, as in the game.</summary>
        public override void Update() {
            base.Update();
            foreach (Trigger t in Scene.Entities.FindAll<Trigger>()) {
                if (CollideCheck(t)) {
                    if (!t.Triggered) t.OnEnter(this);
                    if (t.Scene != null) t.OnStay(this);
                } else if (t.Triggered) t.OnLeave(this);
            }
        }
    }

    public class Platform : Entity {
        public Func<Player, Vector2, DashCollisionResults> OnDashCollide;
        /// <summary>
        /// The safe argument is ignored.
        /// </summary>
        public Platform(Vector2 position, bool safe) : base(position) { }
    }

    public class Solid : Platform {
        public Solid(Vector2 position, float width, float height, bool safe) : base(position, safe) {
            Collider = new Hitbox(width, height);
        }
    }

    public class Trigger : Entity {
        public bool Triggered;

        public Trigger(EntityData data, Vector2 offset) : base(data.Position + offset) {
            Collider = new Hitbox(data.Width, data.Height);
        }

        public virtual void OnEnter(Player player) => Triggered = true;
        public virtual void OnStay(Player player) { }
        public virtual void OnLeave(Player player) => Triggered = false;
    }

    public class Strawberry : Entity {
        public bool Golden;
        private bool collected;

        public Strawberry(EntityData data, Vector2 offset) : base(data.Position + offset) {
            Golden = data.Name == "goldenBerry";
            Collider = new Hitbox(14, 14, -7, -7);
        }

        public override void Update() {
            base.Update();
            Player p = Scene.Tracker.GetEntity<Player>();
            if (!collected && p != null && !p.Dead && p.CollideCheck(this)) OnPlayer(p);
        }

        public void OnPlayer(Player player) => On.Celeste.Strawberry.Run(this, player);

        internal void orig_OnPlayer(Player player) {
            // The berry counts as collected on first touch, whereas the game's berry first follows
            // the player and is collected later.
            collected = true;
            if (Golden) SceneAs<Level>().Session.GrabbedGolden = true;
            Audio.Play(Golden ? "event:/game/general/strawberry_gold_get" : "event:/game/general/strawberry_touch");
        }
    }
}
