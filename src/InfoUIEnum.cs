/*
 * Declares internal enums for UI button actions, input buttons, and text alignment.
 */
namespace Celeste.Mod.EllaFen {
    internal enum UIButtonActionEnum { GoNext, GoPrev, GoTo0, Save, Exit, Another, None };
    internal enum UIButtonEnum { Dash, Talk, Up, Down, Left, Right };
    internal enum TextAlignment { Left, Center, Right };
}
