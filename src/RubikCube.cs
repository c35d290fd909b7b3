/*
 * Builds a twisty puzzle as a Monocle entity: a list of 3D stickers plus the axes that can turn
 * them, for one of many cube, floppy, mirror, pyraminx and dodecahedron variants picked by map
 * data. The constructor only reads attributes. Added then calls Clear to build the geometry. After
 * that it either restores a solved state from the session's CubeInfo entry (keyed by the cube id)
 * or draws a seeded scramble into scramble_rotates. Update plays scramble moves one after another,
 * runs journal-driven descrambling and advances the current RotationEvent. When a turn ends with
 * every Face solved, it awards points, records the session and starts the solve cutscene.
 * Rendering goes entirely through the CubeProjection built at the end of Clear.
 */
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;
using MonoMod.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Celeste.Mod.EllaFen{
  /// <summary>
  /// Map entity that owns the puzzle's stickers, axes and faces. Turns come in through the public
  /// TryRotateAxis from other entities, or from the scramble and descramble logic in Update.
  /// </summary>
  [CustomEntity("EllaFen/RubikCube")]
  class RubikCube : Entity{
    
    /// <summary>
    /// Chosen once in the constructor. Clear switches on it to pick the builder, and
    /// CreateKilominxEdge also reads it to tell Kilominx from Megaminx.
    /// </summary>
    private RCMEnum_CubeType type;
    /// <summary>
    /// TryRotateAxis refuses every turn in Solved and refuses manual turns in Scramble. Clear
    /// resets it to Normal, so any other state must be set after Clear runs.
    /// </summary>
    private RCMEnum_CubeState state;


    /// <summary>
    /// Order matters: scramble_rotates stores indices into this list. It is filled by the type's
    /// builder first, and Clear appends the whole-puzzle X, Y and Z axes after that.
    /// </summary>
    private List<Axis> list_axis;
    /// <summary>
    /// One Face per distinct sticker colour among face stickers, built by GenerateFaces. Update
    /// treats the puzzle as solved when every entry reports isSolved.
    /// </summary>
    private List<Face> list_faces;
    private List<Sticker> list_stickers;
    private CubeProjection projection;
    /// <summary>
    /// Null unless a mirror builder or SetGrid provides one. When set, TryRotateAxis passes it to
    /// RotationEvent in place of the "start" argument.
    /// </summary>
    private RotationGrid grid;

    private Color COLOR_UP, COLOR_DOWN, COLOR_LEFT, COLOR_RIGHT, COLOR_FRONT, COLOR_BACK, COLOR_BORDER, COLOR_INSIDE;
    private Journal journal;
    private RotationEvent event_rotate;
    private DebugRubikFacesUI ui_debug;

    /// <summary>
    /// Key into the session's CubeInfo dictionary, so two entities with the same id share their
    /// solved flag, seed and journal.
    /// </summary>
    private string id;
    /// <summary>
    /// The three rotate flags are true when the two dimensions that bound a whole-puzzle turn are
    /// equal, and RotateCountForAxis turns them into 4 (quarter turns) or 2 (half turns).
    /// is_rotate_clockwise is the direction used when a caller asks for "Default".
    /// </summary>
    private bool is_can_rotate_x, is_can_rotate_y, is_can_rotate_z, is_rotate_clockwise;
    private bool is_generate_borders, is_generate_insides;
    private bool is_flickering, is_short_name_in_journal;
    private bool is_solved_from_start;
    /// <summary>
    /// Index of the next scramble move to play. GetStatePercentage also reads it as progress.
    /// </summary>
    private int id_scramble;
    private int count_points_on_solve;
    private float rotate_time_manual, rotate_time_scramble;
    /// <summary>
    /// delay_scramble is counted down in Update before the first scramble move. Clear does not
    /// restore it, so the wait happens only once per entity instance.
    /// </summary>
    private float cube_size, delay_scramble;
    /// <summary>
    /// Each entry is a signed, one-based axis index filled in Added. Its length comes from the
    /// scrambleRotates attribute, 50 by default.
    /// </summary>
    private int[] scramble_rotates;

    /// <summary>
    /// Only reads EntityData here. No stickers or axes exist until Added calls Clear, so members
    /// that read list_axis or projection must not be used before the entity is added to a scene.
    /// </summary>
    public RubikCube(EntityData data, Vector2 offset) : base(data.Position + offset){
      DashController.Load();

      list_axis = new List<Axis>();
      list_faces = new List<Face>();
      list_stickers = new List<Sticker>();
      journal = new Journal();
      
      // Each colour is a hex string, parsed with Calc.HexToColor, with the standard scheme as
      // default. GenerateFaces later groups stickers by these values.
      COLOR_UP = Calc.HexToColor(data.Attr("colorUp", "FFFFFF"));
      COLOR_DOWN = Calc.HexToColor(data.Attr("colorDown", "FFFF00"));
      COLOR_LEFT = Calc.HexToColor(data.Attr("colorLeft", "FF8800"));
      COLOR_RIGHT = Calc.HexToColor(data.Attr("colorRight", "FF0000"));
      COLOR_FRONT = Calc.HexToColor(data.Attr("colorFront", "00FF00"));
      COLOR_BACK = Calc.HexToColor(data.Attr("colorBack", "0000FF"));
      COLOR_BORDER = Calc.HexToColor(data.Attr("colorBorders", "222222"));
      COLOR_INSIDE = Calc.HexToColor(data.Attr("colorInside", "000000"));
      is_generate_borders = data.Bool("generateBorders", true);
      is_generate_insides = data.Bool("generateInsides", false);
      is_flickering = data.Bool("flickering", false);
      rotate_time_manual = data.Float("rotateTime", 0.4f);
      rotate_time_scramble = data.Float("scrambleRotateTime", 0.08f);
      int scramble_rotate = data.Int("scrambleRotates", 50);
      cube_size = data.Float("cubeSize", 50f);
      count_points_on_solve = data.Int("pointsOnSolve", 100);
      delay_scramble = data.Float("delayScramble", 1.2f);
      // Only allocated here. The moves are drawn in Added, after Clear has built list_axis,
      // because the random index range depends on list_axis.Count.
      scramble_rotates = new int[scramble_rotate];

      // Cube333 is the fallback when the attribute is missing or no case matches. The matching is
      // on the exact strings below, including case and spaces.
      type = RCMEnum_CubeType.Cube333;
      switch(data.Attr("cubeType", "")){
        case "2x2x2": type = RCMEnum_CubeType.Cube222; break;
        case "2x2x3": type = RCMEnum_CubeType.Cube223; break;
        case "2x3x3": type = RCMEnum_CubeType.Cube233; break;
        case "3x3x3": type = RCMEnum_CubeType.Cube333; break;
        case "Mirror 2x2": type = RCMEnum_CubeType.Mirror22; break;
        case "Mirror 3x3": type = RCMEnum_CubeType.Mirror; break;
        case "Mirror Floppy": type = RCMEnum_CubeType.MirrorFloppy; break;
        case "Floppy Cube": type = RCMEnum_CubeType.FloppyCube; break;
        case "Dino Cube": type = RCMEnum_CubeType.DinoCube; break;
        case "Skewb": type = RCMEnum_CubeType.Skewb; break;
        case "Clover Cube": type = RCMEnum_CubeType.CloverCube; break;
        case "Petal Pyraminx": type = RCMEnum_CubeType.PetalPyraminx; break;
        case "Axis Cube": type = RCMEnum_CubeType.AxisCube; break;
        case "Kilominx": type = RCMEnum_CubeType.Kilominx; break;
        case "Megaminx": type = RCMEnum_CubeType.Megaminx; break;
      }
      id = data.Attr("cubeID", "");
      // Without an explicit cubeID the key is built from the type and the entity's map ID; for
      // example, a Skewb with ID 12 becomes "Skewb_12".
      if(id == "") id = type.ToString() + "_" + data.ID.ToString();
    }

    /// <summary>
    /// Sets up the control scheme and seed, then decides between restoring a solved puzzle and
    /// preparing a fresh scramble, based on the session entry for id.
    /// </summary>
    public override void Added(Scene scene){
      base.Added(scene);
      Level level = scene as Level;
      DashController.TryLoadScheme(level, RCMEnum_ControlScheme.Main);
      SeedController.Initialize();
      // ContainsKey is checked first, so a cube never seen in this session counts as unsolved and
      // the indexer is not reached for a missing key.
      is_solved_from_start = (EllaFenModule.Instance.Session.CubeInfo.ContainsKey(id) && EllaFenModule.Instance.Session.CubeInfo[id].isCubeSolved);

      // An unsolved cube gets a fresh entry every time it is added, storing the current seed and
      // an empty journal in place of any earlier unsolved record.
      if(!is_solved_from_start) EllaFenModule.Instance.Session.CubeInfo[id] = new CubeSessionInfo{GetSeed = SeedController.GetCurrentSeed(), isCubeSolved = false, GetJournal = new JournalSession()};

      if(is_solved_from_start){
        CubeSessionInfo session_info = EllaFenModule.Instance.Session.CubeInfo[id];
        // Clear must come before the journal replay and before the state assignment. It empties
        // the journal and resets state to Normal, which would undo both.
        Clear();
        foreach(JournalSessionMove m in session_info.GetJournal.GetListMoves) journal.AddMove(m);
        state = RCMEnum_CubeState.Solved;
      }else{
        // The scramble restarts from the first move whenever the entity is added unsolved.
        id_scramble = 0;
        Clear();
        // In test mode the state stays Normal from Clear. The moves below are still drawn, but
        // Update never plays them.
        if(!EllaFenModule.Settings.DebugTools.RubiksTestMode) state = RCMEnum_CubeState.Scramble;
        // The draws from Calc.Random sit between RestartRandomizer and StopRandomizer, so any
        // further random call for the scramble has to stay inside this bracket.
        SeedController.RestartRandomizer();
        for(int i = 0; i < scramble_rotates.Length; i++){
          // Picks any axis by index, including the whole-puzzle axes Clear appended and axes whose
          // type is None. Scrambling can therefore use axes that a lookup by type in TryRotateAxis
          // cannot reach.
          int ix = Calc.Random.Next(list_axis.Count);
          bool dir = Calc.Random.NextDouble() < 0.5;
          // The magnitude is one more than the index into list_axis and the sign carries the
          // direction. For example, 4 is axis 3 clockwise and -4 is axis 3 counter-clockwise.
          // Update decodes it with Math.Abs minus one and "> 0".
          scramble_rotates[i] = (ix + 1) * (dir ? 1 : -1);
        }
        // Ends the seeded draw; later Calc.Random use is outside the bracket started above.
        SeedController.StopRandomizer();
      }
    }

    /// <summary>
    /// Runs after all entities of the level are added, which is why removing the trigger and
    /// projection entities happens here rather than in Added.
    /// </summary>
    public override void Awake(Scene scene){
      base.Awake(scene);
      Level level = scene as Level;
      // Methods.StayBehindPlayer is given the level and this entity.
      Methods.StayBehindPlayer(level, this);
      if(is_solved_from_start){
        // A cube already solved in this session gets its move triggers and projection entities
        // removed, which is the same cleanup CutsceneSolve does at solve time.
        foreach(RubikMoveTrigger mtrigger in level.Entities.FindAll<RubikMoveTrigger>()) mtrigger.RemoveSelf();
        foreach(RubikCubeProjectionEntity pentity in level.Entities.FindAll<RubikCubeProjectionEntity>()) pentity.RemoveSelf();
      }
      // The debug UI is created here when enabled. Update also creates it later if the setting is
      // switched on while ui_debug is still null.
      if(EllaFenModule.Settings.DebugTools.RubiksShowDebugUI != RCMEnum_ShowUI.None) level.Add(ui_debug = new DebugRubikFacesUI(this));
    }

    /// <summary>
    /// Only moves from Normal to Descramble; calls during a scramble, a descramble or after solving
    /// do nothing. Update then performs the undo turns.
    /// </summary>
    public void Descramble(){
      if(state == RCMEnum_CubeState.Normal) state = RCMEnum_CubeState.Descramble;
    }

    /// <summary>
    /// Rebuilds the whole puzzle from scratch: empties every list and the journal, resets state and
    /// flags, runs the type's builder, then adds components, faces, mirror recolouring and a new
    /// projection. Added calls it both for solved and for unsolved cubes.
    /// </summary>
    public void Clear(){
      list_axis.Clear();
      list_faces.Clear();
      list_stickers.Clear();
      journal.Clear();
      
      state = RCMEnum_CubeState.Normal;
      // Dropped here so only the mirror builders, or a later SetGrid, provide a grid.
      grid = null;
      
      // Reset before the builder runs, because CreateCube and CreateFloppyCube overwrite these
      // flags and the axis creation right after reads them through RotateCountForAxis.
      is_can_rotate_x = true;
      is_can_rotate_y = true;
      is_can_rotate_z = true;
      // Only the MirrorFloppy and Clover Cube types pass the short-name flag to journal.AddMove.
      is_short_name_in_journal = type == RCMEnum_CubeType.MirrorFloppy || type == RCMEnum_CubeType.CloverCube;

      bool is_generate_cube_axis = false;
      // Builders fill list_stickers and list_axis, and some also set grid. Only the types that set
      // is_generate_cube_axis get the three whole-puzzle axes below.
      switch(type){
        case RCMEnum_CubeType.DinoCube: CreateDinoCube(); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Skewb: CreateSkewb(); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.CloverCube: CreateCloverCube(); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.AxisCube: CreateAxisCube(); break;
        case RCMEnum_CubeType.PetalPyraminx: CreatePetalPyraminx(); break;
        case RCMEnum_CubeType.Kilominx: CreateKilominx(); break;
        // Same builder as Kilominx; CreateKilominxEdge switches on type to cut each face into the
        // Megaminx sticker layout.
        case RCMEnum_CubeType.Megaminx: CreateKilominx(); break;
        case RCMEnum_CubeType.FloppyCube: CreateFloppyCube(); break;
        case RCMEnum_CubeType.Cube222: CreateCube(2, 2, 2); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Cube223: CreateCube(2, 3, 2); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Cube233: CreateCube(3, 2, 3); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Cube333: CreateCube(3, 3, 3); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Mirror22: CreateMirror222(); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.Mirror: CreateMirror333(); is_generate_cube_axis = true; break;
        case RCMEnum_CubeType.MirrorFloppy: CreateMirrorFloppy(); break;
      }
      // These whole-puzzle axes go last, so their indices follow every builder axis. Their turn
      // counts use the flags left by the builder. For Cube223 (2, 3, 2), the X and Y flags become
      // false and Z true: AxisX and AxisY then get 2 (half turns) and AxisY keeps 4.
      if(is_generate_cube_axis){
        list_axis.Add(new AxisSurface(Vector3.Zero, new Vector3(0, 1, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0), RCMEnum_AxisType.AxisX, RotateCountForAxis('Y'), RCMEnum_AxisDirection.All));
        list_axis.Add(new AxisSurface(Vector3.Zero, new Vector3(0, 0, 1), new Vector3(1, 0, 0), new Vector3(0, 1, 0), RCMEnum_AxisType.AxisY, RotateCountForAxis('Z'), RCMEnum_AxisDirection.All));
        list_axis.Add(new AxisSurface(Vector3.Zero, new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1), RCMEnum_AxisType.AxisZ, RotateCountForAxis('X'), RCMEnum_AxisDirection.All));
      }

      // Every sticker is attached to the entity as a component with Entity.Add. Stickers added
      // later through AddSticker are not attached this way.
      foreach(Sticker s in list_stickers) Add(s);
      // Faces are grouped before the mirror recolouring below, so each Face holds the stickers
      // that had its original colour even after they are painted one colour.
      GenerateFaces();
      if(!EllaFenModule.Settings.DebugTools.RubiksDontRecolorMirrorCubes){
        // Black marks "no recolour". Mirror cubes turn their face stickers white, and Mirror
        // Floppy turns every sticker gold, including those marked isFaceSticker = false.
        Color mirror_color = Color.Black;
        if(type == RCMEnum_CubeType.Mirror || type == RCMEnum_CubeType.Mirror22) mirror_color = Color.White;
        if(type == RCMEnum_CubeType.MirrorFloppy) mirror_color = Color.Gold;
        if(mirror_color != Color.Black){ foreach(Sticker s in list_stickers.FindAll(t => type == RCMEnum_CubeType.MirrorFloppy || t.isFaceSticker)) s.SetColor(mirror_color); }
      }

      // The projection is centred on the entity's Center and receives the full sticker list built
      // above.
      if(type == RCMEnum_CubeType.Mirror22 || type == RCMEnum_CubeType.Mirror) projection = new CubeProjection1(Center, list_stickers, 0, 0, 1, true);
      else projection = new CubeProjection1(Center, list_stickers, 0, 0, 1, true);
    }




    /// <summary>
    /// Point grid spacing is cube_size divided by the Y count, so the cells stay cubic for
    /// non-cubic shapes. For example, 3x3x3 at the default size 50 gives about 16.67 per cell, and
    /// 2x3x2 uses the same spacing with only two cells in X and Z.
    /// </summary>
    private void CreateCube(int lenx, int leny, int lenz, bool is_generate_axis = true){
      Vector3[,,] list_coords = Methods.GenerateVectorArray(Vector3.Zero, cube_size / leny, lenx + 1, leny + 1, lenz + 1);
      CreateCube(list_coords, is_generate_axis);
    }

    /// <summary>
    /// Builds the outer stickers (and optionally interior ones and layer axes) from a grid of
    /// lattice points, where each dimension's point count is one more than its number of layers.
    /// The grid may be uneven, as the mirror builders use.
    /// </summary>
    private void CreateCube(Vector3[,,] list_coords, bool is_generate_axis = true){
      int lenx = list_coords.GetLength(0) - 1;
      int leny = list_coords.GetLength(1) - 1;
      int lenz = list_coords.GetLength(2) - 1;
      // Each flag compares the two sides that bound a whole-puzzle turn. When they differ, a
      // quarter turn would change the shape, so RotateCountForAxis gives 2.
      is_can_rotate_x = lenx == leny;
      is_can_rotate_y = leny == lenz;
      is_can_rotate_z = lenz == lenx;

      // Front stickers use the last Z index and Back the first. The following loops do the same
      // for Up/Down on Y and Right/Left on X. A 3x3x3 produces 6 × 9 = 54 face stickers.
      for(int i = 0; i < lenx; i++){
        for(int j = 0; j < leny; j++){
          list_stickers.Add(new Sticker(COLOR_FRONT, new Vector3[]{list_coords[i, j, lenz], list_coords[i + 1, j, lenz], list_coords[i + 1, j + 1, lenz], list_coords[i, j + 1, lenz]}));
          list_stickers.Add(new Sticker(COLOR_BACK, new Vector3[]{list_coords[i, j, 0], list_coords[i + 1, j, 0], list_coords[i + 1, j + 1, 0], list_coords[i, j + 1, 0]}));
        }
      }
      for(int i = 0; i < lenx; i++){
        for(int j = 0; j < lenz; j++){
          list_stickers.Add(new Sticker(COLOR_UP, new Vector3[]{list_coords[i, leny, j], list_coords[i + 1, leny, j], list_coords[i + 1, leny, j + 1], list_coords[i, leny, j + 1]}));
          list_stickers.Add(new Sticker(COLOR_DOWN, new Vector3[]{list_coords[i, 0, j], list_coords[i + 1, 0, j], list_coords[i + 1, 0, j + 1], list_coords[i, 0, j + 1]}));
        }
      }
      for(int j = 0; j < leny; j++){
        for(int k = 0; k < lenz; k++){
          list_stickers.Add(new Sticker(COLOR_RIGHT, new Vector3[]{list_coords[lenx, j, k], list_coords[lenx, j, k + 1], list_coords[lenx, j + 1, k + 1], list_coords[lenx, j + 1, k]}));
          list_stickers.Add(new Sticker(COLOR_LEFT, new Vector3[]{list_coords[0, j, k], list_coords[0, j, k + 1], list_coords[0, j + 1, k + 1], list_coords[0, j + 1, k]}));
        }
      }

      // Each interior cut gets two stickers per cell, one on each side. Each is the cut plane
      // blended 1% (dx) toward the neighbouring layer, so the two halves of a split show inside
      // colour without lying on top of each other. Marking them isFaceSticker = false keeps them
      // out of faces and solved checks.
      if(is_generate_insides){
        float dx = 0.01f, dy = 1f - dx;
        for(int k = 1; k < lenz; k++){
          for(int i = 0; i < lenx; i++){
            for(int j = 0; j < leny; j++){
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, j, k + 1] + dy * list_coords[i, j, k], dx * list_coords[i + 1, j, k + 1] + dy * list_coords[i + 1, j, k], dx * list_coords[i + 1, j + 1, k + 1] + dy * list_coords[i + 1, j + 1, k], dx * list_coords[i, j + 1, k + 1] + dy * list_coords[i, j + 1, k]}){isFaceSticker = false});
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, j, k - 1] + dy * list_coords[i, j, k], dx * list_coords[i + 1, j, k - 1] + dy * list_coords[i + 1, j, k], dx * list_coords[i + 1, j + 1, k - 1] + dy * list_coords[i + 1, j + 1, k], dx * list_coords[i, j + 1, k - 1] + dy * list_coords[i, j + 1, k]}){isFaceSticker = false});
            }
          }
        }
        for(int j = 1; j < leny; j++){
          for(int i = 0; i < lenx; i++){
            for(int k = 0; k < lenz; k++){
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, j + 1, k] + dy * list_coords[i, j, k], dx * list_coords[i + 1, j + 1, k] + dy * list_coords[i + 1, j, k], dx * list_coords[i + 1, j + 1, k + 1] + dy * list_coords[i + 1, j, k + 1], dx * list_coords[i, j + 1, k + 1] + dy * list_coords[i, j, k + 1]}){isFaceSticker = false});
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, j - 1, k] + dy * list_coords[i, j, k], dx * list_coords[i + 1, j - 1, k] + dy * list_coords[i + 1, j, k], dx * list_coords[i + 1, j - 1, k + 1] + dy * list_coords[i + 1, j, k + 1], dx * list_coords[i, j - 1, k + 1] + dy * list_coords[i, j, k + 1]}){isFaceSticker = false});
            }
          }
        }
        for(int i = 1; i < lenx; i++){
          for(int j = 0; j < leny; j++){
            for(int k = 0; k < lenz; k++){
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i + 1, j, k] + dy * list_coords[i, j, k], dx * list_coords[i + 1, j, k + 1] + dy * list_coords[i, j, k + 1], dx * list_coords[i + 1, j + 1, k + 1] + dy * list_coords[i, j + 1, k + 1], dx * list_coords[i + 1, j + 1, k] + dy * list_coords[i, j + 1, k]}){isFaceSticker = false});
              list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i - 1, j, k] + dy * list_coords[i, j, k], dx * list_coords[i - 1, j, k + 1] + dy * list_coords[i, j, k + 1], dx * list_coords[i - 1, j + 1, k + 1] + dy * list_coords[i, j + 1, k + 1], dx * list_coords[i - 1, j + 1, k] + dy * list_coords[i, j + 1, k]}){isFaceSticker = false});
            }
          }
        }
      }

      // Layer axes sit on the first and last interior grid planes. Index 1 and lenx - 1 coincide
      // when there are two layers, so the opposite axes then share one cut plane.
      if(is_generate_axis){
        float minx = list_coords[1, 0, 0].X, maxx = list_coords[lenx - 1, 0, 0].X;
        float miny = list_coords[0, 1, 0].Y, maxy = list_coords[0, leny - 1, 0].Y;
        // Unlike X and Y, the Z bounds take index lenz - 1 for minz and index 1 for maxz, so Front
        // is built on the plane at index lenz - 1 and Back on the plane at index 1.
        float minz = list_coords[0, 0, lenz - 1].Z, maxz = list_coords[0, 0, 1].Z;
        int constant_axis_length = 5;

        // For each layer axis the first three points span the cut plane, and the fourth is placed
        // constant_axis_length (5 units) from it along the plane's normal direction.
        list_axis.Add(new AxisSurface(new Vector3(0, maxy, 0), new Vector3(constant_axis_length, maxy, 0), new Vector3(0, maxy, constant_axis_length), 
        new Vector3((minx + maxx) / 2, maxy + constant_axis_length, (minz + maxz) / 2), RCMEnum_AxisType.Up, RotateCountForAxis('Z'), RCMEnum_AxisDirection.Normal));
        list_axis.Add(new AxisSurface(new Vector3(0, miny, 0), new Vector3(0, miny, constant_axis_length), new Vector3(constant_axis_length, miny, 0), 
          new Vector3((minx + maxx) / 2, miny + constant_axis_length, (minz + maxz) / 2), RCMEnum_AxisType.Down, RotateCountForAxis('Z'), RCMEnum_AxisDirection.Normal));
        list_axis.Add(new AxisSurface(new Vector3(minx, 0, 0), new Vector3(minx, constant_axis_length, 0), new Vector3(minx, 0, constant_axis_length),
          new Vector3(minx + constant_axis_length, (miny + maxy) / 2, (minz + maxz) / 2), RCMEnum_AxisType.Left, RotateCountForAxis('Y'), RCMEnum_AxisDirection.Normal));
        list_axis.Add(new AxisSurface(new Vector3(maxx, 0, 0), new Vector3(maxx, 0, constant_axis_length), new Vector3(maxx, constant_axis_length, 0), 
          new Vector3(maxx + constant_axis_length, (miny + maxy) / 2, (minz + maxz) / 2), RCMEnum_AxisType.Right, RotateCountForAxis('Y'), RCMEnum_AxisDirection.Normal));
        list_axis.Add(new AxisSurface(new Vector3(0, 0, minz), new Vector3(0, constant_axis_length, minz), new Vector3(constant_axis_length, 0, minz),
          new Vector3((minx + maxx) / 2, (miny + maxy) / 2, minz + constant_axis_length), RCMEnum_AxisType.Front, RotateCountForAxis('X'), RCMEnum_AxisDirection.Normal));
        list_axis.Add(new AxisSurface(new Vector3(0, 0, maxz), new Vector3(constant_axis_length, 0, maxz), new Vector3(0, constant_axis_length, maxz), 
          new Vector3((minx + maxx) / 2, (miny + maxy) / 2, maxz + constant_axis_length), RCMEnum_AxisType.Back, RotateCountForAxis('X'), RCMEnum_AxisDirection.Normal));
        
      }
    }

    private void CreateMirror222_Test(){
      float len = cube_size / 2;
      Vector3[,,] list_coords = Methods.GenerateVectorArray(new float[]{-0.6f * len, 0, 1.4f * len}, new float[]{-0.4f * len, 0, 1.6f * len}, new float[]{-0.8f * len, 0, 1.2f * len});
      CreateCube(list_coords, true);
      float l2 = 0.05f * len;
      foreach(Sticker s in list_stickers){
        for(int i = 0; i < s.GetVertices.Length; i++){
          Vector3 cp = s.GetCentralPoint();
          s.GetVertices[i] += l2 * new Vector3(Math.Sign(cp.X), Math.Sign(cp.Y), Math.Sign(cp.Z));
          s.GetVerticesSaved[i] += l2 * new Vector3(Math.Sign(cp.X), Math.Sign(cp.Y), Math.Sign(cp.Z));
        }
      }
    }

    /// <summary>
    /// A 2x2x2 whose single cut at 0 sits off-centre, with outer extents from 0.4 to 1.6 half-sizes
    /// per axis. All three dimensions are equal, so quarter turns stay allowed on every axis.
    /// </summary>
    private void CreateMirror222(){
      float len = cube_size / 2;
      Vector3[,,] list_coords = Methods.GenerateVectorArray(new float[]{-0.6f * len, 0, 1.4f * len}, new float[]{-0.4f * len, 0, 1.6f * len}, new float[]{-0.8f * len, 0, 1.2f * len});
      CreateCube(list_coords, true);
      // Grid of 17 values from -1.6 to 1.6 half-sizes in steps of 0.2. At the default size 50, len
      // is 25 and the values run from -40 to 40 in steps of 5.
      List<float> gridProject = new List<float>();
      for(int i = -8; i <= 8; i++){
        gridProject.Add(i * 0.2f * len);
      }
      grid = new RotationGrid(gridProject.ToArray());
    }

    /// <summary>
    /// Same approach for 3x3x3: the two cuts sit at ±0.4 half-sizes, while the outer faces sit at
    /// distances from 1 to 1.8 half-sizes, and the grid has 21 values from -2 to 2 half-sizes.
    /// </summary>
    private void CreateMirror333(){
      float len = cube_size / 2;
      Vector3[,,] list_coords = Methods.GenerateVectorArray(new float[]{-0.8f * len, -0.4f * len, 0.4f * len, 1.6f * len}, new float[]{-0.6f * len, -0.4f * len, 0.4f * len, 1.8f * len}, new float[]{-1f * len, -0.4f * len, 0.4f * len, 1.4f * len});
      CreateCube(list_coords, true);
      List<float> gridProject = new List<float>();
      for(int i = -10; i <= 10; i++){
        gridProject.Add(i * 0.2f * len);
      }
      grid = new RotationGrid(gridProject.ToArray());
    }

    /// <summary>
    /// Two square layers cut by five lines that form a pentagon around the origin. Each line is
    /// stored as y = p·x + q. S holds the pentagon's corners, and a and b hold where each line
    /// leaves the square. Stickers are polygons stitched from these points, then side strips and
    /// five half-turn cut axes are added.
    /// </summary>
    private void CreateMirrorFloppy(){
      int countSides = 5;
      Vector3[] S = new Vector3[countSides];
      Vector3[] a = new Vector3[countSides];
      Vector3[] b = new Vector3[countSides];
      Vector3[] square_corners = new Vector3[4];
      double[] p = new double[countSides];
      double[] q = new double[countSides];
      // At the default size 50, half_square is 37.5, layer_offset 4.6875 and r about 20.6.
      float half_square = 0.75f * cube_size;
      float layer_offset = 0.125f * half_square;
      double r = 0.55f * half_square;
      double gamma = 0.8576548004221259;
      // Line i touches the circle of radius r at angle beta and runs perpendicular to that radius.
      // Its slope p is tan(beta + π/2), and q makes it pass through the touch point (px, py).
      for(int i = 0; i < countSides; i++){
        double beta = gamma + 2 * i * Math.PI / 5;
        double perp = beta + 0.5 * Math.PI;
        double px = r * Math.Cos(beta);
        double py = r * Math.Sin(beta);
        p[i] = Math.Tan(perp);
        q[i] = py - px * Math.Tan(perp);
      }
      // Setting p_i·x + q_i equal to p_nxt·x + q_nxt gives x = (q_i − q_nxt) / (p_nxt − p_i). Each
      // S[i] is therefore the crossing of neighbouring lines, giving the pentagon corners in
      // order.
      for(int i = 0; i < countSides; i++){
        int nxt = (i + 1) % countSides;
        double qx = (q[i] - q[nxt]) / (p[nxt] - p[i]);
        double qy = p[i] * qx + q[i];
        S[i] = new Vector3((float)qx, (float)qy, 0);
      }
      for(int i = 0; i < countSides; i++){
        Vector3[] choose = new Vector3[4];
        double sp = p[i], sq = q[i], nx, ny;
        nx = half_square;
        ny = sp * nx + sq;
        // Each line is tested against the four sides of the square at ±half_square. A
        // real hit always has one coordinate equal to ±half_square, so a slot left at
        // Vector3.Zero means "no hit".
        if(Math.Abs(ny) <= half_square) choose[0] = new Vector3((float)nx, (float)ny, 0);
        nx = -half_square;
        ny = sp * nx + sq;
        if(Math.Abs(ny) <= half_square) choose[1] = new Vector3((float)nx, (float)ny, 0);
        ny = half_square;
        nx = (ny - sq) / sp;
        if(Math.Abs(nx) <= half_square) choose[2] = new Vector3((float)nx, (float)ny, 0);
        ny = -half_square;
        nx = (ny - sq) / sp;
        if(Math.Abs(nx) <= half_square) choose[3] = new Vector3((float)nx, (float)ny, 0);
        // When a line hits two sides of the square, the last and first non-zero slots give its two
        // exit points a and b. Which one is a depends only on the right, left, top, bottom order
        // of the slots.
        a[i] = choose.Last(t => t != Vector3.Zero);
        b[i] = choose.First(t => t != Vector3.Zero);
      }
      // The up offset is −layer_offset in Z and down is +layer_offset. The colour test below gives
      // COLOR_UP to the layer at positive Z, which is the one built from down.
      Vector3 up = new Vector3(0, 0, -layer_offset);
      Vector3 down = new Vector3(0, 0, layer_offset);
      square_corners[0] = new Vector3(half_square, half_square, 0);
      square_corners[1] = new Vector3(half_square, -half_square, 0);
      square_corners[2] = new Vector3(-half_square, -half_square, 0);
      square_corners[3] = new Vector3(-half_square, half_square, 0);
      foreach(Vector3 n in new Vector3[]{up, down}){
        // Each of the two passes adds 11 stickers to the same layer: the hidden pentagon, five
        // sheets along the pentagon sides and five outer pieces reaching the square's corners.
        Color d = n.Z > 0 ? COLOR_UP : COLOR_DOWN;

        list_stickers.Add(new Sticker(d, new Vector3[]{S[0] + n, S[1] + n, S[2] + n, S[3] + n, S[4] + n}){ isFaceSticker = false }); // Very big scary pentagon (inside)

        // Directric sheets
        list_stickers.Add(new Sticker(d, new Vector3[]{S[0] + n, S[1] + n, b[2] + n, a[0] + n})); 
        list_stickers.Add(new Sticker(d, new Vector3[]{S[1] + n, S[2] + n, a[3] + n, b[1] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[2] + n, S[3] + n, a[4] + n, a[2] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[3] + n, S[4] + n, b[0] + n, b[3] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[4] + n, S[0] + n, a[1] + n, square_corners[0] + n, b[4] + n}));

        // Middle sheets
        list_stickers.Add(new Sticker(d, new Vector3[]{S[0] + n, a[0] + n, a[1] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[1] + n, b[1] + n, square_corners[3] + n, b[2] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[2] + n, a[2] + n, square_corners[2] + n, a[3] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[3] + n, b[3] + n, square_corners[1] + n, a[4] + n}));
        list_stickers.Add(new Sticker(d, new Vector3[]{S[4] + n, b[4] + n, b[0] + n}));
      }
      RCMEnum_AxisType[] cut_axis_types = new RCMEnum_AxisType[]{RCMEnum_AxisType.UpLeft, RCMEnum_AxisType.DownLeft, RCMEnum_AxisType.Down, RCMEnum_AxisType.DownRight, RCMEnum_AxisType.UpRight};
      // One axis per pentagon side, with turn count 2, so each cut turns by half a revolution. Its
      // plane joins the side's corner at both layer heights and the next corner, and the fourth
      // point is the side's midpoint.
      for(int i = 0; i < countSides; i++) list_axis.Add(new AxisSurface(S[i] + up, S[i] + down, S[(i + 1) % countSides] + down, (S[i] + S[(i+1) % countSides]) / 2, cut_axis_types[i], 2, RCMEnum_AxisDirection.Normal));
      
      // The square's outline walked through every exit point and corner, ending at a[0] again. Its
      // 15 points give 14 side strips, one per entry of edgecolors.
      Vector3[] edgevertices = new Vector3[]{a[0], a[1], square_corners[0], b[4], b[0], b[3], square_corners[1], a[4], a[2], square_corners[2], a[3], b[1], square_corners[3], b[2], a[0]};
      Color[] edgecolors = new Color[]{COLOR_BACK, COLOR_BACK, COLOR_RIGHT, COLOR_RIGHT, COLOR_RIGHT, COLOR_RIGHT, COLOR_FRONT, COLOR_FRONT, COLOR_FRONT, COLOR_LEFT, COLOR_LEFT, COLOR_LEFT, COLOR_BACK, COLOR_BACK};
      for(int i = 0; i < edgevertices.Length - 1; i++){
        list_stickers.Add(new Sticker(edgecolors[i], new Vector3[]{edgevertices[i] + up, edgevertices[i] + down, edgevertices[i + 1] + down, edgevertices[i + 1] + up}));
      }
      // Whole-puzzle turn about the Z normal in steps of one fifth of a revolution, matching the
      // pentagon.
      list_axis.Add(new AxisSurface(Vector3.Zero, new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1), RCMEnum_AxisType.AxisY, 5, RCMEnum_AxisDirection.All));
    }

    /// <summary>
    /// Cube with four corner axes turning in thirds of a revolution. Each face is split by its
    /// diagonals into four triangles meeting at the face centre, for 24 stickers.
    /// </summary>
    private void CreateDinoCube(){
      float hs = cube_size / 2;
      Vector3 vS = Vector3.Zero, vSU = Vector3.Zero, vSD = Vector3.Zero, vSDD = Vector3.Zero, vSUU = Vector3.Zero, vSUD = Vector3.Zero, vSDU = Vector3.Zero, vSUUD = Vector3.Zero;
      // GenerateCubeVectors fills the eight ref variables with corner points of a cube of
      // half-size hs around the origin.
      Methods.GenerateCubeVectors(Vector3.Zero, hs, ref vS, ref vSU, ref vSD, ref vSDD, ref vSUU, ref vSUD, ref vSDU, ref vSUUD);
      
      int countRotates = 3;
      list_axis.Add(new AxisSurface(vSD, vSUUD, vSU, vSDD, RCMEnum_AxisType.UpLeft, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSDU, vSUD, vSDD, vSUUD, RCMEnum_AxisType.UpRight, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vS, vSDD, vSUD, vSU, RCMEnum_AxisType.DownLeft, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSUU, vSU, vSUUD, vSUD, RCMEnum_AxisType.DownRight, countRotates, RCMEnum_AxisDirection.Normal));

      Vector3 vf = new Vector3(0, 0, hs), vb = new Vector3(0, 0, -hs);
      Vector3 vu = new Vector3(0, hs, 0), vd = new Vector3(0, -hs, 0);
      Vector3 vi1 = new Vector3(hs, 0, 0), vi2 = new Vector3(-hs, 0, 0);
      Color c;

      c = COLOR_FRONT;
      list_stickers.Add(new Sticker(c, new Vector3[]{vSU, vSUD, vf}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDD, vSU, vf}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUUD, vSDD, vf}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUD, vSUUD, vf}));

      c = COLOR_BACK;
      list_stickers.Add(new Sticker(c, new Vector3[]{vS, vSUU, vb}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSD, vS, vb}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDU, vSD, vb}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUU, vSDU, vb}));

      c = COLOR_UP;
      list_stickers.Add(new Sticker(c, new Vector3[]{vSD, vSDD, vu}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUUD, vSDU, vu}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDU, vSD, vu}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDD, vSUUD, vu}));

      c = COLOR_DOWN;
      list_stickers.Add(new Sticker(c, new Vector3[]{vS, vSU, vd}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUD, vSUU, vd}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUU, vS, vd}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSU, vSUD, vd}));

      c = COLOR_LEFT;
      list_stickers.Add(new Sticker(c, new Vector3[]{vS, vSU, vi2}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDD, vSD, vi2}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSD, vS, vi2}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSU, vSDD, vi2}));

      c = COLOR_RIGHT;
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUU, vSUD, vi1}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUUD, vSDU, vi1}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSDU, vSUU, vi1}));
      list_stickers.Add(new Sticker(c, new Vector3[]{vSUD, vSUUD, vi1}));
    }

    private void CreateSkewb(){
      float hs = 0.5f * cube_size;
      // A 3x3x3 point grid with step hs: the corners, edge midpoints and centre of every face of a
      // cube with side 2·hs.
      Vector3[,,] verts = Methods.GenerateVectorArray(Vector3.Zero, hs, 3, 3, 3);
      Vector3 o;
      Color c;
      int countRotates = 3;
      
      // Each axis plane meets the three edges from corner o at 3·hs. That plane has x + y + z =
      // 3·hs relative to o, so it passes through the cube centre (hs, hs, hs), which is the
      // Skewb's deep cut.
      o = verts[0, 2, 2];
      list_axis.Add(new AxisSurface(o + new Vector3(3 * hs, 0, 0), o + new Vector3(0, -3 * hs, 0), o + new Vector3(0, 0, -3 * hs), o, RCMEnum_AxisType.UpLeft, countRotates, RCMEnum_AxisDirection.Normal));
      o = verts[2, 2, 2];
      list_axis.Add(new AxisSurface(o + new Vector3(-3 * hs, 0, 0), o + new Vector3(0, 0, -3 * hs), o + new Vector3(0, -3 * hs, 0), o, RCMEnum_AxisType.UpRight, countRotates, RCMEnum_AxisDirection.Normal));
      o = verts[2, 2, 0];
      list_axis.Add(new AxisSurface(o + new Vector3(-3 * hs, 0, 0), o + new Vector3(0, 0, 3 * hs), o + new Vector3(0, -3 * hs, 0), o, RCMEnum_AxisType.DownLeft, countRotates, RCMEnum_AxisDirection.Normal));
      o = verts[2, 0, 2];
      list_axis.Add(new AxisSurface(o + new Vector3(-3 * hs, 0, 0), o + new Vector3(0, 3 * hs, 0), o + new Vector3(0, 0, -3 * hs), o, RCMEnum_AxisType.DownRight, countRotates, RCMEnum_AxisDirection.Normal));
      
      // Each face gets four corner triangles and a central square joining the edge midpoints, so
      // five stickers per face and 30 in all.
      c = COLOR_FRONT;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 2], verts[1, 0, 2], verts[0, 1, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 2], verts[2, 1, 2], verts[1, 0, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 2], verts[0, 1, 2], verts[1, 2, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 2], verts[1, 2, 2], verts[2, 1, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 1, 2], verts[1, 2, 2], verts[0, 1, 2], verts[1, 0, 2]}));
      
      c = COLOR_BACK;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 0], verts[1, 0, 0], verts[0, 1, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 0], verts[2, 1, 0], verts[1, 0, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 0], verts[0, 1, 0], verts[1, 2, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 0], verts[1, 2, 0], verts[2, 1, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 1, 0], verts[1, 2, 0], verts[0, 1, 0], verts[1, 0, 0]}));
      
      c = COLOR_UP;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 0], verts[1, 2, 0], verts[0, 2, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 0], verts[2, 2, 1], verts[1, 2, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 2], verts[0, 2, 1], verts[1, 2, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 2], verts[1, 2, 2], verts[2, 2, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 1], verts[1, 2, 2], verts[0, 2, 1], verts[1, 2, 0]}));
      
      c = COLOR_DOWN;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 0], verts[1, 0, 0], verts[0, 0, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 0], verts[2, 0, 1], verts[1, 0, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 2], verts[0, 0, 1], verts[1, 0, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 2], verts[1, 0, 2], verts[2, 0, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 1], verts[1, 0, 2], verts[0, 0, 1], verts[1, 0, 0]}));
      
      c = COLOR_RIGHT;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 0], verts[2, 1, 0], verts[2, 0, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 0], verts[2, 2, 1], verts[2, 1, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 0, 2], verts[2, 0, 1], verts[2, 1, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 2], verts[2, 1, 2], verts[2, 2, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[2, 2, 1], verts[2, 1, 2], verts[2, 0, 1], verts[2, 1, 0]}));

      c = COLOR_LEFT;
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 0], verts[0, 1, 0], verts[0, 0, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 0], verts[0, 2, 1], verts[0, 1, 0]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 0, 2], verts[0, 0, 1], verts[0, 1, 2]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 2], verts[0, 1, 2], verts[0, 2, 1]}));
      list_stickers.Add(new Sticker(c, new Vector3[]{verts[0, 2, 1], verts[0, 1, 2], verts[0, 0, 1], verts[0, 1, 0]}));
    }

    /// <summary>
    /// Cube with corners at ±r. Each face is cut into curved petal stickers, and 12 edge axes are
    /// added. Only five of them carry an axis type; the rest are None and can only be reached by
    /// scrambling through list_axis indices.
    /// </summary>
    private void CreateCloverCube(){
      float r = 0.5f * cube_size;
      Vector3[,,] coords = new Vector3[2, 2, 2];
      for(int i = 0; i < 2; i++){
        for(int j = 0; j < 2; j++){
          for(int k = 0; k < 2; k++) coords[i, j, k] = new Vector3((i == 0 ? -1 : 1) * r, (j == 0 ? -1 : 1) * r, (k == 0 ? -1 : 1) * r);
        }
      }
      CreateCloverCubeEdge(COLOR_BACK, new Vector3[]{coords[0, 0, 0], coords[1, 0, 0], coords[1, 1, 0], coords[0, 1, 0]}, RCMEnum_AxisType.Back);
      CreateCloverCubeEdge(COLOR_FRONT, new Vector3[]{coords[0, 0, 1], coords[1, 0, 1], coords[1, 1, 1], coords[0, 1, 1]}, RCMEnum_AxisType.Front);
      CreateCloverCubeEdge(COLOR_DOWN, new Vector3[]{coords[0, 0, 0], coords[1, 0, 0], coords[1, 0, 1], coords[0, 0, 1]}, RCMEnum_AxisType.Down);
      CreateCloverCubeEdge(COLOR_UP, new Vector3[]{coords[0, 1, 0], coords[1, 1, 0], coords[1, 1, 1], coords[0, 1, 1]}, RCMEnum_AxisType.Up);
      CreateCloverCubeEdge(COLOR_LEFT, new Vector3[]{coords[0, 0, 0], coords[0, 1, 0], coords[0, 1, 1], coords[0, 0, 1]}, RCMEnum_AxisType.Left);
      CreateCloverCubeEdge(COLOR_RIGHT, new Vector3[]{coords[1, 0, 0], coords[1, 1, 0], coords[1, 1, 1], coords[1, 0, 1]}, RCMEnum_AxisType.Right);

      CreateCloverCubeAxis(coords[0, 0, 0], coords[1, 0, 0], "BD");
      CreateCloverCubeAxis(coords[0, 1, 0], coords[0, 0, 0], "BL");
      CreateCloverCubeAxis(coords[0, 0, 0], coords[0, 0, 1], "DL");
      CreateCloverCubeAxis(coords[1, 0, 0], coords[1, 1, 0], "BR");
      CreateCloverCubeAxis(coords[1, 0, 1], coords[1, 0, 0], "DR");
      CreateCloverCubeAxis(coords[1, 1, 0], coords[0, 1, 0], "BU");
      CreateCloverCubeAxis(coords[0, 1, 1], coords[0, 1, 0], "UL");

      CreateCloverCubeAxis(coords[1, 0, 1], coords[0, 0, 1], "FD", RCMEnum_AxisType.Down);
      CreateCloverCubeAxis(coords[0, 0, 1], coords[0, 1, 1], "FL", RCMEnum_AxisType.Left);
      CreateCloverCubeAxis(coords[1, 1, 0], coords[1, 1, 1], "UR");
      CreateCloverCubeAxis(coords[1, 1, 1], coords[1, 0, 1], "FR", RCMEnum_AxisType.Right);
      CreateCloverCubeAxis(coords[0, 1, 1], coords[1, 1, 1], "FU", RCMEnum_AxisType.Up);
    }

    /// <summary>
    /// Splits one square face into eight curved stickers around its centre midp. The type argument
    /// does not change what is built.
    /// </summary>
    private void CreateCloverCubeEdge(Color clr, Vector3[] vertices, RCMEnum_AxisType type){
      int len = 4;
      Vector3 midp = Vector3.Zero;
      for(int i = 0; i < len; i++) midp += vertices[i];
      midp /= len;

      int countPoints = 5;
      Vector3[] delta = new Vector3[len];
      Vector3[] perpendicular = new Vector3[len], perpendicular_back = new Vector3[len];
      // delta is the vector from the centre to a corner. Rotating it by 90° within the face plane
      // gives the bulge direction for each side; which coordinate of the vector is zero shows the
      // face's plane.
      for(int i = 0; i < len; i++){
        Vector3 v = vertices[i] - midp;
        delta[i] = v;
        if(v.X == 0){
          perpendicular[i] = new Vector3(0, -v.Z, v.Y);
          perpendicular_back[i] = new Vector3(0, v.Z, -v.Y);
        }else if(v.Y == 0){
          perpendicular[i] = new Vector3(-v.Z, 0, v.X);
          perpendicular_back[i] = new Vector3(v.Z, 0, -v.X);
        }else if(v.Z == 0){
          perpendicular[i] = new Vector3(-v.Y, v.X, 0);
          perpendicular_back[i] = new Vector3(v.Y, -v.X, 0);
        }else throw new Exception("???");
      }
      Vector3[,] x = new Vector3[len, countPoints], y = new Vector3[len, countPoints];
      for(int i = 0; i < len; i++){
        for(int j = 0; j < countPoints; j++){
          // p runs over 1/6 to 5/6 of the way to the corner, and l = 0.25 − (p − 0.5)² makes a
          // parabola. At p = 0.5 the offset is 0.25·|delta|, and at p = 1/6 it is about 0.139, so
          // x and y bow out to opposite sides of the diagonal.
          float p = (j + 1f) / (countPoints + 1);
          float l = 0.25f - (p - 0.5f) * (p - 0.5f);
          x[i, j] = midp + p * delta[i] + l * perpendicular[i];
          y[i, j] = midp + p * delta[i] + l * perpendicular_back[i];
          
        }
      }

      // Per corner two stickers: the petal between curves x and y (12 points), then the piece
      // bounded by x of this corner, the face edge to the next corner, and y of that next corner
      // (13 points).
      for(int i = 0; i < len; i++){
        Vector3[] points = new Vector3[2 * countPoints + 2];
        points[0] = midp;
        for(int j = 0; j < countPoints; j++) points[j + 1] = x[i, j];
        points[countPoints + 1] = vertices[i];
        for(int j = 0; j < countPoints; j++) points[countPoints + j + 2] = y[i, countPoints - j - 1];
        list_stickers.Add(new Sticker(clr, points));

        int nxt = (i + 1) % len;
        points = new Vector3[2 * countPoints + 3];
        points[0] = midp;
        for(int j = 0; j < countPoints; j++) points[j + 1] = x[i, j];
        points[countPoints + 1] = vertices[i];
        points[countPoints + 2] = vertices[nxt];
        for(int j = 0; j < countPoints; j++) points[countPoints + j + 3] = y[nxt, countPoints - j - 1];
        list_stickers.Add(new Sticker(clr, points));
      }
    }

    /// <summary>
    /// Adds an AxisSphere3 for the cube edge from start to end. mid is the edge midpoint, and
    /// 1.0136 × |mid| is just over the distance from the centre to that midpoint. For start (−r,
    /// −r, −r) and end (r, −r, −r), mid is (0, −r, −r) and 2·s1 is (0, 0, −2r).
    /// </summary>
    private void CreateCloverCubeAxis(Vector3 start, Vector3 end, string description, RCMEnum_AxisType type = RCMEnum_AxisType.None){
      Vector3 mid = (start + end) / 2;
      Vector3 s1 = mid, s2 = mid;
      // s1 zeroes the first non-zero coordinate of mid, checking X, then Y, then Z.
      if(s1.X != 0) s1.X = 0;
      else if(s1.Y != 0) s1.Y = 0;
      else s1.Z = 0;
      if(s2.Z != 0) s2.Z = 0;
      else if(s2.Y != 0) s2.Y = 0;
      else s2.X = 0;
      list_axis.Add(new AxisSphere3(start, end, 2 * s1, mid, 1.4f * mid, 1.0136f * mid.Length(), type, 2));
    }

    /// <summary>
    /// Cube built from six corner points, with six tilted axes turning in thirds of a revolution.
    /// Each face is split into seven stickers by CreateAxisEdge.
    /// </summary>
    private void CreateAxisCube(){
      float hs = cube_size / 2;
      Vector3 vS = Vector3.Zero, vSU = Vector3.Zero, vSD = Vector3.Zero, vSDD = Vector3.Zero, vSUU = Vector3.Zero, vSUD = Vector3.Zero, vSDU = Vector3.Zero, vSUUD = Vector3.Zero;
      Methods.GenerateCubeVectors(Vector3.Zero, hs, ref vS, ref vSU, ref vSD, ref vSDD, ref vSUU, ref vSUD, ref vSDU, ref vSUUD);
      
      int countRotates = 3;
      CreateAxisEdge(COLOR_FRONT, vSU, vSDD, vSUD, vSUUD);
      CreateAxisEdge(COLOR_BACK, vSDU, vSUU, vSD, vS);
      CreateAxisEdge(COLOR_UP, vSD, vSDD, vSDU, vSUUD);
      CreateAxisEdge(COLOR_DOWN, vSUD, vSUU, vSU, vS);
      CreateAxisEdge(COLOR_LEFT, vSDD, vSU, vSD, vS);
      CreateAxisEdge(COLOR_RIGHT, vSUU, vSDU, vSUD, vSUUD);
      // (1 − d)·A + d·B with d = 0.25 is the point a quarter of the way from corner A toward
      // corner B. Each axis takes it as its fourth point.
      float d = 0.25f;
      list_axis.Add(new AxisSurface(vSU, vSD, (vSDU + vSUUD) / 2, (1 - d) * vSDD + d * vSUUD, RCMEnum_AxisType.Front, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSDU, (vSU + vS) / 2, vSUD, (1 - d) * vSUU + d * vS, RCMEnum_AxisType.Back, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSD, vSUU, (vSDD + vSUUD) / 2, (1 - d) * vSDU + d * vSUUD, RCMEnum_AxisType.Up, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSUD, (vSUU + vS) / 2, vSDD, (1 - d) * vSU + d * vS, RCMEnum_AxisType.Down, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSU, (vSDD + vSUUD) / 2, vSUU, (1 - d) * vSUD + d * vSUUD, RCMEnum_AxisType.Right, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(vSDD, (vSU + vS) / 2, vSDU, (1 - d) * vSD + d * vS, RCMEnum_AxisType.Left, countRotates, RCMEnum_AxisDirection.Normal));
    }

    /// <summary>
    /// Splits one face along its v01–v10 diagonal. pts0 and pts1 divide that diagonal into thirds,
    /// and midsidev0 and midsidev1 are the midpoints of the sides meeting at v11. Together these
    /// give seven triangle and quad stickers.
    /// </summary>
    private void CreateAxisEdge(Color clr, Vector3 v00, Vector3 v01, Vector3 v10, Vector3 v11){
     Vector3 midsidev0 = (v01 + v11) / 2;
     Vector3 midsidev1 = (v10 + v11) / 2;  
     Vector3 pts0 = 2f / 3 * v01 + 1f / 3 * v10;
     Vector3 pts1 = 1f / 3 * v01 + 2f / 3 * v10;
     list_stickers.Add(new Sticker(clr, new Vector3[]{v00, v01, pts0}));
     list_stickers.Add(new Sticker(clr, new Vector3[]{midsidev0, pts0, v01}));
     list_stickers.Add(new Sticker(clr, new Vector3[]{v00, pts0, pts1}));
     list_stickers.Add(new Sticker(clr, new Vector3[]{midsidev0, midsidev1, pts1, pts0}));

     list_stickers.Add(new Sticker(clr, new Vector3[]{v00, pts1, v10}));
     list_stickers.Add(new Sticker(clr, new Vector3[]{midsidev1, v10, pts1}));
     list_stickers.Add(new Sticker(clr, new Vector3[]{midsidev0, v11, midsidev1}));
    }

    
    /// <summary>
    /// Builds a 3x1x3 slab directly instead of calling CreateCube, with its own interior stickers
    /// and axes. Clear does not add whole-puzzle axes for this type.
    /// </summary>
    private void CreateFloppyCube(){
      float edge_length = cube_size / 3;
      int lenx = 3;
      int leny = 1;
      int lenz = 3;
      // With 3, 1, 3 only is_can_rotate_z is true, so RotateCountForAxis('Z') gives 4 for the Up
      // and Down axes below.
      is_can_rotate_x = lenx == leny;
      is_can_rotate_y = leny == lenz;
      is_can_rotate_z = lenz == lenx;
      Vector3[,,] list_coords = Methods.GenerateVectorArray(Vector3.Zero, edge_length, lenx + 1, leny + 1, lenz + 1);
      // Face stickers: 3 on each of front and back, 9 on each of up and down, 3 on each of left
      // and right, for 30 in total.
      for(int i = 0; i < lenx; i++){
        for(int j = 0; j < leny; j++){
          list_stickers.Add(new Sticker(COLOR_FRONT, new Vector3[]{list_coords[i, j, lenz], list_coords[i + 1, j, lenz], list_coords[i + 1, j + 1, lenz], list_coords[i, j + 1, lenz]}));
          list_stickers.Add(new Sticker(COLOR_BACK, new Vector3[]{list_coords[i, j, 0], list_coords[i + 1, j, 0], list_coords[i + 1, j + 1, 0], list_coords[i, j + 1, 0]}));
        }
      }
      for(int i = 0; i < lenx; i++){
        for(int j = 0; j < lenz; j++){
          list_stickers.Add(new Sticker(COLOR_UP, new Vector3[]{list_coords[i, leny, j], list_coords[i + 1, leny, j], list_coords[i + 1, leny, j + 1], list_coords[i, leny, j + 1]}));
          list_stickers.Add(new Sticker(COLOR_DOWN, new Vector3[]{list_coords[i, 0, j], list_coords[i + 1, 0, j], list_coords[i + 1, 0, j + 1], list_coords[i, 0, j + 1]}));
        }
      }
      for(int j = 0; j < leny; j++){
        for(int k = 0; k < lenz; k++){
          list_stickers.Add(new Sticker(COLOR_RIGHT, new Vector3[]{list_coords[lenx, j, k], list_coords[lenx, j, k + 1], list_coords[lenx, j + 1, k + 1], list_coords[lenx, j + 1, k]}));
          list_stickers.Add(new Sticker(COLOR_LEFT, new Vector3[]{list_coords[0, j, k], list_coords[0, j, k + 1], list_coords[0, j + 1, k + 1], list_coords[0, j + 1, k]}));
        }
      }
      // Interior stickers on both sides of the two X cuts and the two Z cuts, each blended 2% (dx)
      // toward the neighbouring slice. They are marked non-face so faces ignore them.
      if(is_generate_insides){
        float dx = 0.02f, dy = 1f - dx;
        for(int i = 0; i < lenx; i++){
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, 0, lenz] + dy * list_coords[i, 0, lenz - 1], dx * list_coords[i + 1, 0, lenz] + dy * list_coords[i + 1, 0, lenz - 1], dx * list_coords[i + 1, 1, lenz] + dy * list_coords[i + 1, 1, lenz - 1], dx * list_coords[i, 1, lenz] + dy * list_coords[i, 1, lenz - 1]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, 0, lenz - 2] + dy * list_coords[i, 0, lenz - 1], dx * list_coords[i + 1, 0, lenz - 2] + dy * list_coords[i + 1, 0, lenz - 1], dx * list_coords[i + 1, 1, lenz - 2] + dy * list_coords[i + 1, 1, lenz - 1], dx * list_coords[i, 1, lenz - 2] + dy * list_coords[i, 1, lenz - 1]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, 0, 0] + dy * list_coords[i, 0, 1], dx * list_coords[i + 1, 0, 0] + dy * list_coords[i + 1, 0, 1], dx * list_coords[i + 1, 1, 0] + dy * list_coords[i + 1, 1, 1], dx * list_coords[i, 1, 0] + dy * list_coords[i, 1, 1]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[i, 0, 2] + dy * list_coords[i, 0, 1], dx * list_coords[i + 1, 0, 2] + dy * list_coords[i + 1, 0, 1], dx * list_coords[i + 1, 1, 2] + dy * list_coords[i + 1, 1, 1], dx * list_coords[i, 1, 2] + dy * list_coords[i, 1, 1]}){isFaceSticker = false});

        }
        for(int k = 0; k < lenz; k++){
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[lenx, 0, k] + dy * list_coords[lenx - 1, 0, k], dx * list_coords[lenx, 0, k + 1] + dy * list_coords[lenx - 1, 0, k + 1], dx * list_coords[lenx, 1, k + 1] + dy * list_coords[lenx - 1, 1, k + 1], dx * list_coords[lenx, 1, k] + dy * list_coords[lenx - 1, 1, k]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[lenx - 2, 0, k] + dy * list_coords[lenx - 1, 0, k], dx * list_coords[lenx - 2, 0, k + 1] + dy * list_coords[lenx - 1, 0, k + 1], dx * list_coords[lenx - 2, 1, k + 1] + dy * list_coords[lenx - 1, 1, k + 1], dx * list_coords[lenx - 2, 1, k] + dy * list_coords[lenx - 1, 1, k]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[0, 0, k] + dy * list_coords[1, 0, k], dx * list_coords[0, 0, k + 1] + dy * list_coords[1, 0, k + 1], dx * list_coords[0, 1, k + 1] + dy * list_coords[1, 1, k + 1], dx * list_coords[0, 1, k] + dy * list_coords[1, 1, k]}){isFaceSticker = false});
          list_stickers.Add(new Sticker(COLOR_INSIDE, new Vector3[]{dx * list_coords[2, 0, k] + dy * list_coords[1, 0, k], dx * list_coords[2, 0, k + 1] + dy * list_coords[1, 0, k + 1], dx * list_coords[2, 1, k + 1] + dy * list_coords[1, 1, k + 1], dx * list_coords[2, 1, k] + dy * list_coords[1, 1, k]}){isFaceSticker = false});
        }
      }

      // Cut planes sit 1% of an edge outside the inner grid planes. Because leny is 1, miny and
      // maxy read the top and bottom rows, and the Down and Up axes are placed on Z planes.
      float minx = list_coords[1, 0, 0].X - 0.01f * edge_length, maxx = list_coords[lenx - 1, 0, 0].X + 0.01f * edge_length;
      float miny = list_coords[0, 1, 0].Y - 0.01f * edge_length, maxy = list_coords[0, leny - 1, 0].Y + 0.01f * edge_length;
      float minz = list_coords[0, 0, lenz - 1].Z + 0.01f * edge_length, maxz = list_coords[0, 0, 1].Z - 0.01f * edge_length;
      int constant_axis_length = 5;
      list_axis.Add(new AxisSurface(new Vector3(minx, 0, 0), new Vector3(minx, constant_axis_length, 0), new Vector3(minx, 0, constant_axis_length), 
      new Vector3(minx + constant_axis_length, (miny + maxy) / 2, (minz + maxz) / 2), RCMEnum_AxisType.Left, 4, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(new Vector3(maxx, 0, 0), new Vector3(maxx, 0, constant_axis_length), new Vector3(maxx, constant_axis_length, 0), 
      new Vector3(maxx + constant_axis_length, (miny + maxy) / 2, (minz + maxz) / 2), RCMEnum_AxisType.Right, 4, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(new Vector3(0, 0, minz), new Vector3(0, constant_axis_length, minz), new Vector3(constant_axis_length, 0, minz), 
      new Vector3((minx + maxx) / 2, (miny + maxy) / 2, minz + constant_axis_length), RCMEnum_AxisType.Down, RotateCountForAxis('Z'), RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(new Vector3(0, 0, maxz), new Vector3(constant_axis_length, 0, maxz), new Vector3(0, constant_axis_length, maxz), 
      new Vector3((minx + maxx) / 2, (miny + maxy) / 2, maxz + constant_axis_length), RCMEnum_AxisType.Up, RotateCountForAxis('Z'), RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(Vector3.Zero, new Vector3(0, 0, 1), new Vector3(1, 0, 0), new Vector3(0, 1, 0), RCMEnum_AxisType.AxisZ, 4, RCMEnum_AxisDirection.All));
    }

    /// <summary>
    /// Tetrahedron built from three points in a plane and one apex, each face drawn by
    /// CreatePetalPyraminxEdge in fixed colours instead of the configured ones. The axes are four
    /// tip cuts, a sphere-shaped centre axis on the first face and three whole-puzzle axes.
    /// </summary>
    private void CreatePetalPyraminx(){
      float r = 0.666f * cube_size;
      Vector3 o = r * new Vector3(0, 0, 0.35353535f);
      Vector3 points3 = o + r * new Vector3((float)Math.Cos(Math.PI / 2), (float)Math.Sin(Math.PI / 2), 0);
      Vector3 points0 = o + r * new Vector3((float)Math.Cos(3.665191429188092), (float)Math.Sin(3.665191429188092), 0);
      Vector3 points1 = o + r * new Vector3((float)Math.Cos(5.759586531581287), (float)Math.Sin(5.759586531581287), 0);
      Vector3 pointsp = o + r * new Vector3(0, 0, -(float)Math.Sqrt(2));
      CreatePetalPyraminxEdge(Color.Red, points3, points0, points1);
      CreatePetalPyraminxEdge(Color.DodgerBlue, points3, points0, pointsp);
      CreatePetalPyraminxEdge(Color.Yellow, points3, pointsp, points1);
      CreatePetalPyraminxEdge(Color.LawnGreen, pointsp, points0, points1);

      int countRotates = 3;
      float alpha = 0.33f;
      // alpha·tip + (1 − alpha)·other is the point 67% of the way from the tip toward another
      // vertex, so each tip plane passes through three such points with the tip as its fourth
      // point.
      list_axis.Add(new AxisSurface(alpha * points3 + (1 - alpha) * points0, alpha * points3 + (1 - alpha) * pointsp, alpha * points3 + (1 - alpha) * points1, points3, RCMEnum_AxisType.Up, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(alpha * points0 + (1 - alpha) * points1, alpha * points0 + (1 - alpha) * pointsp, alpha * points0 + (1 - alpha) * points3, points0, RCMEnum_AxisType.Left, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(alpha * points1 + (1 - alpha) * pointsp, alpha * points1 + (1 - alpha) * points0, alpha * points1 + (1 - alpha) * points3, points1, RCMEnum_AxisType.Right, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSurface(alpha * pointsp + (1 - alpha) * points3, alpha * pointsp + (1 - alpha) * points0, alpha * pointsp + (1 - alpha) * points1, pointsp, RCMEnum_AxisType.Back, countRotates, RCMEnum_AxisDirection.Normal));
      list_axis.Add(new AxisSphere(points3, points1, points0, (points3 + points0 + points1) / 3, 0.37f * r, RCMEnum_AxisType.RotateCenter, 3));

      list_axis.Add(new AxisSurface(points0, points1, pointsp, points3, RCMEnum_AxisType.AxisX, 3, RCMEnum_AxisDirection.All));
      list_axis.Add(new AxisSurface(pointsp, points3, points0, points1, RCMEnum_AxisType.AxisY, 3, RCMEnum_AxisDirection.All));
      list_axis.Add(new AxisSurface(points1, points3, pointsp, points0, RCMEnum_AxisType.AxisZ, 3, RCMEnum_AxisDirection.All));
    }

    /// <summary>
    /// Cuts one triangular face into 12 stickers: six wedges inside a circle around the face
    /// centre, three corner pieces and three edge pieces between the circle and the face edges.
    /// </summary>
    private void CreatePetalPyraminxEdge(Color clr, Vector3 vA, Vector3 vB, Vector3 vC){
      Vector3 mid = (vA + vB + vC) / 3;
      // Used only as a rotation helper here: it spins a point about the axis through the face
      // centre and is never added to list_axis.
      AxisSurface center_rotate = new AxisSurface(vA, vB, vC, mid, RCMEnum_AxisType.None, 1, RCMEnum_AxisDirection.Normal);
      Vector3 center_rotating = 0.4f * vA + 0.6f * mid;
      Vector3[] ring = new Vector3[18];
      // center_rotating is 40% of the way from the centre to vA, and rotating it in 18 steps of
      // 20° gives a ring of that radius around mid.
      for(int i = 0; i < ring.Length; i++) ring[i] = center_rotate.RotatePointAroundAxis(center_rotating, 2 * i * (float)Math.PI / 18);
      // The wedges take arcs of 2 and 4 steps in turn, so the short arcs face the corners (ring
      // points 0, 6 and 12) and the long arcs face the edges.
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[17], ring[0], ring[1], mid}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[1], ring[2], ring[3], ring[4], ring[5], mid}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[5], ring[6], ring[7], mid}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[7], ring[8], ring[9], ring[10], ring[11], mid}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[11], ring[12], ring[13], mid}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[13], ring[14], ring[15], ring[16], ring[17], mid}));
      
      // Each rbig point lies 15% along a face edge from its nearer corner and marks where the
      // corner and edge pieces meet on that edge.
      float rbig = 0.85f;
      Vector3 rbigA = rbig * vA + (1 - rbig) * vB;
      Vector3 rbigA2 = rbig * vB + (1 - rbig) * vA;
      Vector3 rbigB = rbig * vA + (1 - rbig) * vC;
      Vector3 rbigB2 = rbig * vC + (1 - rbig) * vA;
      Vector3 rbigC = rbig * vB + (1 - rbig) * vC;
      Vector3 rbigC2 = rbig * vC + (1 - rbig) * vB;
      
      list_stickers.Add(new Sticker(clr, new Vector3[]{vA, rbigA, ring[1], ring[0], ring[17], rbigB}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{vB, rbigC, ring[7], ring[6], ring[5], rbigA2}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{vC, rbigB2, ring[13], ring[12], ring[11], rbigC2}));

      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[1], ring[2], ring[3], ring[4], ring[5], rbigA2, rbigA}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[7], ring[8], ring[9], ring[10], ring[11], rbigC2, rbigC}));
      list_stickers.Add(new Sticker(clr, new Vector3[]{ring[13], ring[14], ring[15], ring[16], ring[17], rbigB, rbigB2}));
    }

    /// <summary>
    /// Twelve pentagonal faces are built from four rings of five points on a sphere of radius
    /// cube_size / 1.6: top, upper, lower and bottom. The upper rings are offset by half a step in
    /// longitude from the lower ones so faces interlock.
    /// </summary>
    private void CreateKilominx(){
      Vector3[] ring_top = new Vector3[5];
      Vector3[] ring_upper = new Vector3[5];
      Vector3[] ring_lower = new Vector3[5];
      Vector3[] ring_bottom = new Vector3[5];
      float radius = cube_size / 1.6f;
      float step_angle = 2 * (float)Math.PI / 5;
      float base_angle = (float)(Math.PI / 6);

      for(int i = 0; i < 5; i++) {
        float top_elevation = 1.754f, upper_elevation = 0.3603f;
        float phi = (i - 0.5f) * step_angle, theta = top_elevation * base_angle;
        ring_top[i] = radius * new Vector3((float)(Math.Sin(phi) * Math.Cos(theta)), (float)(Math.Cos(phi) * Math.Cos(theta)), (float)Math.Sin(theta));
        phi = (i - 0.5f) * step_angle; theta = upper_elevation * base_angle;
        ring_upper[i] = radius * new Vector3((float)(Math.Sin(phi) * Math.Cos(theta)), (float)(Math.Cos(phi) * Math.Cos(theta)), (float)Math.Sin(theta));
        phi = (i + 0.0f) * step_angle; theta = -(upper_elevation * base_angle);
        ring_lower[i] = radius * new Vector3((float)(Math.Sin(phi) * Math.Cos(theta)), (float)(Math.Cos(phi) * Math.Cos(theta)), (float)Math.Sin(theta));
        phi = (i + 0.0f) * step_angle; theta = -(top_elevation * base_angle);
        ring_bottom[i] = radius * new Vector3((float)(Math.Sin(phi) * Math.Cos(theta)), (float)(Math.Cos(phi) * Math.Cos(theta)), (float)Math.Sin(theta));
      }
      // The top face gets the extra whole-puzzle AxisZ; the first outer face gets AxisX and the
      // other four get AxisY. TryRotateAxis picks the first axis of a type, so it always finds the
      // earliest AxisY.
      CreateKilominxEdge(Color.White, new Vector3[]{ring_top[0], ring_top[1], ring_top[2], ring_top[3], ring_top[4]}, RCMEnum_AxisType.Front, false, RCMEnum_AxisType.AxisZ);
      CreateKilominxEdge(Color.Gray, new Vector3[]{ring_bottom[0], ring_bottom[1], ring_bottom[2], ring_bottom[3], ring_bottom[4]}, RCMEnum_AxisType.Back, true);
      Color[] stickerOuterColors = new Color[]{Color.Yellow, Color.DarkBlue, Color.Red, Color.DarkGreen, Color.Purple};
      Color[] stickerInnerColors = new Color[]{Color.LightGreen, Color.Pink, Color.Beige, Color.LightBlue, Color.Orange};
      RCMEnum_AxisType[] stickerOuterAxis = new RCMEnum_AxisType[]{RCMEnum_AxisType.Up, RCMEnum_AxisType.UpRight, RCMEnum_AxisType.DownRight, RCMEnum_AxisType.DownLeft, RCMEnum_AxisType.UpLeft};
      RCMEnum_AxisType[] stickerInnerAxis = new RCMEnum_AxisType[]{RCMEnum_AxisType.None, RCMEnum_AxisType.None, RCMEnum_AxisType.None, RCMEnum_AxisType.None, RCMEnum_AxisType.None};
      for(int i = 0; i < 5; i++){
        int nxt = (i + 1) % 5;
        // Upper faces pass is_axis_reversed true, which swaps the vertex order of their cut plane.
        // Lower faces get axis type None and no extra axis.
        CreateKilominxEdge(stickerOuterColors[i], new Vector3[]{ring_top[i], ring_top[nxt], ring_upper[nxt], ring_lower[i], ring_upper[i]}, 
        stickerOuterAxis[i], true, i == 0 ? RCMEnum_AxisType.AxisX : RCMEnum_AxisType.AxisY);
        CreateKilominxEdge(stickerInnerColors[i], new Vector3[]{ring_bottom[i], ring_bottom[nxt], ring_lower[nxt], ring_upper[nxt], ring_lower[i]}, 
        stickerInnerAxis[i], false);
      }
      
    }

    /// <summary>
    /// Cuts one pentagon into stickers for the current puzzle type and adds a five-step cut axis
    /// for it, plus an optional whole-puzzle axis.
    /// </summary>
    private void CreateKilominxEdge(Color clr, Vector3[] vertices, RCMEnum_AxisType type, bool is_axis_reversed = false, RCMEnum_AxisType additional_axis = RCMEnum_AxisType.None){
      int len = 5;
      Vector3 midp = Vector3.Zero;
      for(int i = 0; i < len; i++) midp += vertices[i];
      midp /= len;

      switch(this.type){
        case RCMEnum_CubeType.Kilominx:
          Vector3[] new_vertices = new Vector3[len];
          for(int i = 0; i < len; i++) new_vertices[i] = (vertices[i] + vertices[(i + 1) % len]) / 2;
          // Kilominx: five quads per face, each joining the previous edge midpoint, a vertex, the
          // next edge midpoint and the face centre.
          for(int i = 0; i < len; i++) list_stickers.Add(new Sticker(clr, new Vector3[]{new_vertices[(i + len - 1) % len], vertices[i], new_vertices[i], midp}));
          break;
        case RCMEnum_CubeType.Megaminx:
          // Megaminx: with x = 0.7, vt and vts lie 30% along each edge from a vertex, and third
          // lies at 45% vertex plus 55% centre. This yields 5 corner quads, 5 edge quads and the
          // central pentagon, 11 per face.
          float x = 0.7f;
          Vector3[] vt = new Vector3[len], vts = new Vector3[len], third = new Vector3[len];
          for(int i = 0; i < len; i++){
            vt[i] = x * vertices[i] + (1 - x) * vertices[(i + 1) % len];
            vts[i] = x * vertices[i] + (1 - x) * vertices[(i + len - 1) % len];
          }
          for(int i = 0; i < len; i++) third[i] = 0.45f * vertices[i] + 0.55f * midp;
          for(int i = 0; i < len; i++){
            list_stickers.Add(new Sticker(clr, new Vector3[]{vertices[i], vt[i], third[i], vts[i]}));
            list_stickers.Add(new Sticker(clr, new Vector3[]{vt[i], vts[(i + 1) % len], third[(i + 1) % len], third[i]}));
          }
          list_stickers.Add(new Sticker(clr, third));
          break;
      }

      // The cut plane passes through the vertices scaled by 0.7 toward the origin, which places it
      // inside the surface.
      float dif = 0.7f;
      if(!is_axis_reversed) list_axis.Add(new AxisSurface(dif * vertices[0], dif * vertices[1], dif * vertices[2], midp, type, 5, RCMEnum_AxisDirection.Normal));
      else list_axis.Add(new AxisSurface(dif * vertices[0], dif * vertices[2], dif * vertices[1], midp, type, 5, RCMEnum_AxisDirection.Normal));
      if(additional_axis != RCMEnum_AxisType.None) list_axis.Add(new AxisSurface(vertices[0], vertices[1], vertices[2], midp, additional_axis, 5, RCMEnum_AxisDirection.All));
    }

    /// <summary>
    /// Groups face stickers by colour into Face objects. Two configured colours that are equal put
    /// their stickers into one Face, which lowers the face count used by the solved check.
    /// </summary>
    private void GenerateFaces(){
      Dictionary<Color, Face> dict = new Dictionary<Color, Face>();
      Color sideColor;
      // Kilominx and Megaminx pass 0.1 to each Face, MirrorFloppy 0.005 and every other type
      // 0.001.
      float deltaOpen = (type == RCMEnum_CubeType.Kilominx || type == RCMEnum_CubeType.Megaminx) ? 0.1f : type == RCMEnum_CubeType.MirrorFloppy ? 0.005f : 0.001f;
      foreach(Sticker t in list_stickers.FindAll(t => t.isFaceSticker)){
        sideColor = t.GetColor;
        if(!dict.ContainsKey(sideColor)) dict[sideColor] = new Face(sideColor, deltaOpen);
        dict[sideColor].AddSticker(t);
      }

      list_faces.Clear();
      foreach(KeyValuePair<Color, Face> kp in dict) list_faces.Add(kp.Value);
    }

    /// <summary>
    /// Returns the number of steps per full turn: 4 for quarter turns, 2 for half turns.
    /// TryRotateAxis turns by 2π divided by this count. Any character other than X, Y or Z gives 4.
    /// </summary>
    private int RotateCountForAxis(char axis_char){
      switch(axis_char){
        case 'X': return is_can_rotate_x ? 4 : 2;
        case 'Y': return is_can_rotate_y ? 4 : 2;
        case 'Z': return is_can_rotate_z ? 4 : 2;
        default: return 4;
      }
    }
    /// <summary>
    /// Flips the direction that "Default" requests resolve to in TryRotateAxis.
    /// </summary>
    public void ChangeDefaultDirection(){
      is_rotate_clockwise = !is_rotate_clockwise;
    }
    /// <summary>
    /// Looks up the first axis of the given type. "Clockwise" and a "Default" with
    /// is_rotate_clockwise set turn clockwise; any other string turns counter-clockwise. Returns
    /// false when no axis has the type.
    /// </summary>
    public bool TryRotateAxis(RCMEnum_AxisType type, string rotate_direction, bool is_manual = true){
      Axis ax = list_axis.FirstOrDefault(t => t.GetAxisType == type);
      bool is_clockwise = rotate_direction == "Clockwise" || (rotate_direction == "Default" && is_rotate_clockwise);
      if(ax == null) return false;
      return TryRotateAxis(ax, is_clockwise, is_manual);
    }
    /// <summary>
    /// Starts one animated turn by 2π / count, for example 90° for 4, 120° for 3 or 72° for 5. It
    /// returns true whenever the state allows the turn.
    /// </summary>
    private bool TryRotateAxis(Axis axis, bool is_clockwise, bool is_manual = true){
      if(state == RCMEnum_CubeState.Solved || (state == RCMEnum_CubeState.Scramble && is_manual)) return false;
      // A turn still in progress is finished at once, so stickers are at their final positions
      // before isStickerOnAxis picks the ones for the new turn.
      if(event_rotate != null && !event_rotate.isFinished) event_rotate.Finish();
      List<Sticker> stickers_to_rotate = new List<Sticker>();
      foreach(Sticker s in list_stickers) if(axis.isStickerOnAxis(s)) stickers_to_rotate.Add(s);
      event_rotate = grid == null ? new RotationEvent(axis, stickers_to_rotate, (is_clockwise ? 1 : -1) * 2 * (float)Math.PI / axis.GetCountRotates, is_manual ? rotate_time_manual : rotate_time_scramble, "start")
      : new RotationEvent(axis, stickers_to_rotate, (is_clockwise ? 1 : -1) * 2 * (float)Math.PI / axis.GetCountRotates, is_manual ? rotate_time_manual : rotate_time_scramble, grid);
      // Only manual turns are journaled, and none while in RestorePrevious, so scramble moves
      // never enter the journal.
      if(is_manual && state != RCMEnum_CubeState.RestorePrevious) journal.AddMove(axis, is_clockwise, is_short_name_in_journal);
      return true;
    }
    


    /// <summary>
    /// Each frame does one of three things: slowly spins an already-solved cube, advances the
    /// running turn and checks for a solve, or, with no turn running, plays the next scramble or
    /// descramble step.
    /// </summary>
    public override void Update(){
      base.Update();
      if(is_solved_from_start){
        projection.AddVectorRotate(new Vector3(0.48f * Engine.DeltaTime, 2f * Engine.DeltaTime, 0));
      }else if(event_rotate != null && !event_rotate.isFinished){
        event_rotate.Update();
        if(event_rotate.isFinished){
          // Only checked when a turn ends outside Scramble. The state becomes Normal as the last
          // scramble move starts, so the end of that move is checked too.
          if(state != RCMEnum_CubeState.Scramble && !EllaFenModule.Settings.DebugTools.RubiksTestMode && list_faces.Count <= list_faces.Count(t => t.isSolved())){
            state = RCMEnum_CubeState.Solved;
            EllaFenModule.Instance.Session.Points += count_points_on_solve;
            CubeSessionInfo session_info = EllaFenModule.Instance.Session.CubeInfo[id];
            session_info.isCubeSolved = true;
            // The moves made on this attempt are appended to the session journal, which Added
            // later replays when the cube is re-added as solved.
            foreach(JournalMove m in journal.GetListMoves) session_info.GetJournal.AddMove(m);

            if(EllaFenModule.Instance.Session.RerollSeedOnSolve){
              SeedController.GenerateNewSeed();
              Level l = SceneAs<Level>();
              Player p = l.Tracker.GetEntity<Player>();
              if(p != null && !p.Dead) l.Add(new CustomRubikWaveText(p, Dialog.Get("EVIDENCE02_RCM_MESSAGE_SEEDREROLLED"), 7f));
            }
            Add(new Coroutine(CutsceneSolve()));
          }
          event_rotate = null;
        }
        // Returning here skips the scramble and descramble switch and the debug UI check while a
        // turn is running, so the next scramble move starts only after the current one finishes.
        return;
      }else switch(state){
        case RCMEnum_CubeState.Scramble:
          // With an empty scramble array, the state turns Normal once the delay has run out,
          // without a single move.
          if(delay_scramble > 0) delay_scramble -= Engine.DeltaTime;
          else if(id_scramble >= scramble_rotates.Length) state = RCMEnum_CubeState.Normal;
          else{
            // Decodes the signed entry: for example, −4 turns list_axis[3] counter-clockwise,
            // using the fast scramble duration and no journal entry.
            int scramble_move = scramble_rotates[id_scramble];
            int id_axis = Math.Abs(scramble_move) - 1;
            bool direction = scramble_move > 0;
            TryRotateAxis(list_axis[id_axis], direction, false);
            if(++id_scramble >= scramble_rotates.Length) state = RCMEnum_CubeState.Normal;
            // A sound plays after every third scramble move.
            if(id_scramble % 3 == 0) Audio.Play("event:/char/badeline/dreamblock_enter");
          }
          break;
        case RCMEnum_CubeState.Descramble:
          // Each step turns the journal's last axis clockwise. Descramble ends when GetLastAxis
          // returns null.
          Axis last_axis = journal.GetLastAxis();
          if(last_axis != null) TryRotateAxis(last_axis, true);
          else state = RCMEnum_CubeState.Normal;
          break;
      }
      if(EllaFenModule.Settings.DebugTools.RubiksShowDebugUI != RCMEnum_ShowUI.None && ui_debug == null && Scene is Level level) level.Add(ui_debug = new DebugRubikFacesUI(this));
    }

    /// <summary>
    /// Stickers are drawn through the projection set up in Clear.
    /// </summary>
    public override void Render(){
      base.Render();
      projection.Render();
    }

    /// <summary>
    /// Solve cutscene. It first removes move triggers and projection entities, then spins the
    /// projection faster for about 5 seconds while sending particles round the cube. It then slows
    /// the spin down over about 1.2 seconds, waits 0.3 seconds and ends with a ring of particles.
    /// </summary>
    private IEnumerator CutsceneSolve(){
      Level level = SceneAs<Level>();

      foreach(RubikMoveTrigger mtrigger in level.Entities.FindAll<RubikMoveTrigger>()) mtrigger.RemoveSelf();
      foreach(RubikCubeProjectionEntity pentity in level.Entities.FindAll<RubikCubeProjectionEntity>()) pentity.RemoveSelf();

      Color[] mass_colors = new Color[]{COLOR_UP, COLOR_LEFT, COLOR_FRONT, COLOR_DOWN, COLOR_RIGHT, COLOR_BACK};
      float angle_particles = 0, spin_speed;
      int id_color = 0;
      // Spin speed grows by 2.4 per second up to 12. Two particles on opposite sides of a circle
      // of radius 0.8·cube_size share a colour that cycles through the six face colours each
      // frame.
      for(spin_speed = 0; spin_speed < 12;){
        projection.AddVectorRotate(new Vector3(0.24f * spin_speed * Engine.DeltaTime, spin_speed * Engine.DeltaTime, 0));
        spin_speed += 2.4f * Engine.DeltaTime;
        angle_particles += 0.3f * spin_speed * Engine.DeltaTime;
        level.ParticlesFG.Emit(ParticleTypes.SparkyDust, Center + new Vector2(0.8f * cube_size * (float)Math.Cos(angle_particles), 0.8f * cube_size * (float)Math.Sin(angle_particles)), mass_colors[id_color]);
        level.ParticlesFG.Emit(ParticleTypes.SparkyDust, Center - new Vector2(0.8f * cube_size * (float)Math.Cos(angle_particles), 0.8f * cube_size * (float)Math.Sin(angle_particles)), mass_colors[id_color]);
        if(++id_color >= mass_colors.Length) id_color = 0;
        yield return null;
      }
      // The slowdown uses a rate of 10 per second, so from speed 12 it lasts about 1.2 seconds.
      for(; spin_speed > 0; spin_speed -= 10 * Engine.DeltaTime){
        projection.AddVectorRotate(new Vector3(0.2f * spin_speed * Engine.DeltaTime, spin_speed * Engine.DeltaTime, 0));
        yield return null;
      }
      yield return 0.3f;
      // Forty particles at 9° steps form the final ring.
      for(int i = 0; i < 40; i++){
        float angle = i * 2 * (float)Math.PI / 40;
        level.ParticlesFG.Emit(ParticleTypes.SparkyDust, Center + new Vector2(0.8f * cube_size * (float)Math.Cos(angle), 0.8f * cube_size * (float)Math.Sin(angle)), Color.Yellow);
      }
    }

    /// <summary>
    /// Builder hooks for code outside this class. Unlike Clear, AddSticker neither attaches the
    /// sticker as a component nor regroups faces, and SetGrid replaces the grid Clear cleared.
    /// </summary>
    public void AddAxis(Axis axis) {
      list_axis.Add(axis);
    }
    public void AddSticker(Sticker sticker) {
      list_stickers.Add(sticker);
    }
    public void SetGrid(RotationGrid grid) {
      this.grid = grid;
    }

    public string GetCubeID => id;
    public Journal GetJournalManual => journal;
    public CubeProjection GetProjection => projection;
    public List<Sticker> GetListStickers => list_stickers;
    public List<Face> GetListFaces => list_faces;
    public RCMEnum_CubeState GetState => state;
    public float GetCubeSize => cube_size;
    public bool isGenerateInsides => is_generate_insides;
    public bool isRotateClockwise{
      get => is_rotate_clockwise;
      set => is_rotate_clockwise = value;
    }
    /// <summary>
    /// Integer percentage of scramble moves already started, for example 25 of 50 gives 50. Outside
    /// Scramble, or with no scramble moves, it returns 0, which also avoids dividing by zero.
    /// </summary>
    public int GetStatePercentage{
      get{
        if(state == RCMEnum_CubeState.Scramble && scramble_rotates.Length != 0) return 100 * id_scramble / scramble_rotates.Length;
        else return 0;
      }
    }
  }
}
