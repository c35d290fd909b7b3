using Monocle;

namespace Celeste.Mod.EllaFen {
    //a press counts once, and only a press that starts after Clear
    internal class CustomVirtualButtonChecker {
        private VirtualButton button;
        private bool was_down;

        public CustomVirtualButtonChecker(VirtualButton button) => this.button = button;

        public void Clear() => was_down = button.Check;

        public bool OhItsReallyFuckingPressedIsntIt() {
            bool is_down = button.Check;
            bool is_fresh = is_down && !was_down;
            was_down = is_down;
            return is_fresh;
        }
    }
}
