namespace Celeste.Mod.EllaFen {
    /// <summary>
    /// None comes last with value 14, one past every real axis.
    /// </summary>
    internal enum RCMEnum_AxisType { Front, Back, Up, Down, Left, Right, UpLeft, UpRight, DownLeft, DownRight, AxisX, AxisY, AxisZ, RotateCenter, None };
    /// <summary>
    /// Normal turns the stickers strictly on the negative side of the plane; None (All) turns every sticker.
    /// </summary>
    internal enum RCMEnum_AxisDirection { Normal, None, All = None };
    internal enum RCMEnum_ControlScheme { Main, Scheme1, Scheme2, Scheme3 };
    internal enum RCMEnum_CubeState { Normal, Scramble, Descramble, RestorePrevious, Solved };
    /// <summary>
    /// Values are implicit, so inserting a type mid-list renumbers later types.
    /// </summary>
    internal enum RCMEnum_CubeType {
        DinoCube, Skewb, CloverCube, FloppyCube, Cube222,
        Cube223, Cube233, Cube333, Cube234, Mirror,
        Mirror22, MirrorFloppy, PetalPyraminx, Kilominx, Megaminx,
        AxisCube
    };
    public enum RCMEnum_ShowUI { None, Short, Normal, Extended };
}
