using Monocle;

namespace Celeste.Mod.EllaFen {
    //counts the frame time up to delay; Tick is true each time delay is reached
    internal class CustomTimer {
        private float delay;
        private float time;

        public CustomTimer(float delay, float start = 0) {
            this.delay = delay;
            time = start;
        }

        public bool Tick() {
            time += Engine.DeltaTime;
            if (time < delay) return false;
            time -= delay;
            return true;
        }
    }
}
