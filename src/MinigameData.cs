/// <summary>
/// The minigame's lane patterns, read by TileMinigame as [lane, column]: 7 lanes of 30 columns.
/// 'o' a seashell, 'r' a random pickup, 't' and 'x' obstacles, '.' empty. Difficulty rises with
/// the number, since TileMinigame draws the low ones on Easy and the high ones on UltraHard.
/// </summary>
public static class MinigameData
{
    // Patterns 1-4: easy, shell runs and a single obstacle.
    public static char[,] m_pattern1 = ToPattern(
        "..............................",
        "..oooooo..............oooooo..",
        "..............................",
        ".......oooooooooooooooo.......",
        "..............................",
        "..oooooo..........r...oooooo..",
        "..............................");

    /// <summary>
    /// Five-shell runs step down one lane at a time, columns 2-6 on lane 0 through 22-26 on lane 4,
    /// with one obstacle on lane 5.
    /// </summary>
    public static char[,] m_pattern2 = ToPattern(
        "..ooooo.......................",
        ".......ooooo..................",
        "............ooooo.............",
        ".................ooooo........",
        "......................ooooo...",
        "..........x.................r.",
        "..............................");

    /// <summary>
    /// Lanes 1, 3 and 5 hold two four-shell blocks at columns 4-7 and 16-19. Only the middle lane
    /// has an obstacle, at column 11 between its blocks.
    /// </summary>
    public static char[,] m_pattern3 = ToPattern(
        "..............................",
        "....oooo........oooo..........",
        "..............................",
        "....oooo...x....oooo....r.....",
        "..............................",
        "....oooo........oooo..........",
        "..............................");

    /// <summary>
    /// Zigzag shell runs mirrored about the empty middle lane 3. Lanes 2 and 4 each have a single
    /// shell at column 15.
    /// </summary>
    public static char[,] m_pattern4 = ToPattern(
        ".........ooo.......ooo........",
        "......ooo...ooo.ooo...ooo.....",
        "...ooo.........o.........ooo..",
        "..............................",
        "...ooo.........o.........ooo..",
        "......ooo...ooo.ooo...ooo.....",
        ".........ooo.......ooo.....r..");

    // Patterns 5-9: a few obstacles, the shells lead around them.
    public static char[,] m_pattern5 = ToPattern(
        "..............................",
        "..oooooo....x.......oooooo....",
        "........oooo..................",
        "..x.........oooooooo.....x....",
        "..................oooo........",
        "..oooooo....x.......oooooo..r.",
        "..............................");

    /// <summary>
    /// Obstacles sit on lanes 0, 3 and 6 at matching pairs of columns. Shells run only on lanes 1
    /// and 4, between them.
    /// </summary>
    public static char[,] m_pattern6 = ToPattern(
        ".....x..........x.............",
        "..ooo...oooooo.....ooooooo....",
        "..............................",
        "..........x.........x.........",
        "..ooooooo.....oooooo.....r....",
        "..............................",
        ".....x..........x.............");

    /// <summary>
    /// Mirrored about lane 3, so lanes 0 and 6 match and lanes 1 and 5 match. The four-shell runs
    /// step inward toward lane 3 and back out.
    /// </summary>
    public static char[,] m_pattern7 = ToPattern(
        "..oooo.....x........oooo......",
        "......oooo....................",
        "..x.......oooo.....x......r...",
        "..............oooo............",
        "..x.......oooo.....x..........",
        "......oooo....................",
        "..oooo.....x........oooo......");

    /// <summary>
    /// Lanes 1 and 4 each carry a nine-shell run, then an eight-shell run after a gap. Single
    /// obstacles sit on the other lanes.
    /// </summary>
    public static char[,] m_pattern8 = ToPattern(
        "..............x...............",
        "..ooooooooo........oooooooo...",
        ".......x......................",
        "..................x...........",
        "..ooooooooo........oooooooo...",
        ".......x.......r..............",
        "..............x...............");

    /// <summary>
    /// Obstacles every six columns: lane 0 at 2, 8, 14 and 20, and lane 4 at 5, 11, 17 and 23,
    /// offset by three. Shell runs are on lanes 2 and 5.
    /// </summary>
    public static char[,] m_pattern9 = ToPattern(
        "..x.....x.....x.....x.........",
        "..............................",
        "...ooooo..ooooo..ooooo..ooo...",
        "..............................",
        ".....x.....x.....x.....x..r...",
        "..ooooo..ooooo..ooooo..ooooo..",
        "..............................");

    // Patterns 10-14: traps too, obstacles closing lanes for longer.
    public static char[,] m_pattern10 = ToPattern(
        "..ooooo....t.....ooooo........",
        "..........................x...",
        "..x....ooooooo......x.........",
        ".............t.......ooooo....",
        "..x....ooooooo......x.........",
        "..........................x...",
        "..ooooo....t.....ooooo....r...");

    /// <summary>
    /// Lanes 0 and 6 match. Lane 3 alternates x and t every six columns, from 2 to 26.
    /// </summary>
    public static char[,] m_pattern11 = ToPattern(
        ".....t........x........t......",
        "..ooo..ooooo......ooooo..ooo..",
        "..............................",
        "..x.....t.....x.....t.....x...",
        "..............................",
        "..ooo..ooooo..r...ooooo..ooo..",
        ".....t........x........t......");

    /// <summary>
    /// Two-wide obstacle pairs shift column between lanes 0, 2 and 4, and lane 6 repeats lane 0.
    /// Six-shell runs fill lanes 1, 3 and 5.
    /// </summary>
    public static char[,] m_pattern12 = ToPattern(
        "..xx..........xx..............",
        "......oooooo........oooooo....",
        "..........xx..............xx..",
        "..oooooo........oooooo........",
        "......xx..........xx..........",
        "..........oooooo........r.....",
        "..xx..........xx..............");

    /// <summary>
    /// Repeats every eight columns. Lanes 0 and 4 have traps at 7, 15 and 23, lane 2 at 2, 10, 18
    /// and 26, and lane 6 puts the pickup where lane 2's trap at 18 would be.
    /// </summary>
    public static char[,] m_pattern13 = ToPattern(
        "..ooo..t..ooo..t..ooo..t..ooo.",
        "..............................",
        "..t..ooo..t..ooo..t..ooo..t...",
        "..............................",
        "..ooo..t..ooo..t..ooo..t..ooo.",
        "..............................",
        "..t..ooo..t..ooo..r..ooo..t...");

    /// <summary>
    /// Six-shell runs on lanes 1, 3 and 5 are broken up by obstacles and traps on every lane.
    /// </summary>
    public static char[,] m_pattern14 = ToPattern(
        "..............x.........x.....",
        "..oooooo..x......oooooo.......",
        "......x.......t.........r.....",
        "..x......oooooo.....x.........",
        "......t.......x.........t.....",
        "..oooooo..x......oooooo.......",
        "..............x.........x.....");

    // Patterns 15-20: dense obstacles with a clear way through the shells.
    public static char[,] m_pattern15 = ToPattern(
        "..x...x...x...x...x...x...x...",
        "..ooooooooooooooooooooooooo...",
        "....x...x...x...x...x...x...x.",
        "..............................",
        "..x...t...x...t...x...t...x...",
        "..ooooo.....ooooo.....ooooo.r.",
        "....x...x...x...x...x...x...x.");

    /// <summary>
    /// A 25-shell run on lane 1 is fenced by obstacles every four columns on lanes 0 and 2, offset
    /// by two.
    /// </summary>
    public static char[,] m_pattern16 = ToPattern(
        "..xx....xx....xx....xx....xx..",
        "..ooooo...ooooo...ooooo..ooo..",
        "......t.......t.......t.......",
        "..oooo..xx..oooo..xx..oooo....",
        "..t.......t.......t.......t...",
        "......ooooo...ooooo...r.......",
        "..xx....xx....xx....xx....xx..");

    /// <summary>
    /// Lanes 0 and 6 match, with double obstacles every six columns from column 2. Traps lie on
    /// lanes 2 and 4.
    /// </summary>
    public static char[,] m_pattern17 = ToPattern(
        "..t...x...t...x...t...x...t...",
        "......ooooo.......ooooo.......",
        "..x...t...x...t...x...t...x...",
        "..oooo......oooo......oooo....",
        "....x...t...x...t...x...t.....",
        "..........ooooo......r..oooo..",
        "..x.....x.....x.....x.....x...");

    /// <summary>
    /// Lanes 2 and 4 alternate t and x every four columns, with their order swapped. Shell runs of
    /// four and five lie between them.
    /// </summary>
    public static char[,] m_pattern18 = ToPattern(
        "..x.x.x.x.x.x.x.x.x.x.x.x.x...",
        "..............................",
        "...oooooo..t..oooooo..t..ooo..",
        "..x.....x.......x.......x.....",
        "....t..oooooo..t..oooooo..t...",
        "..............................",
        "..x.x.x.x.x.x.x.r.x.x.x.x.x...");

    /// <summary>
    /// Lanes 0 and 6 hold obstacles on every even column from 2 to 26. Lane 6 has the pickup at
    /// column 16 in place of its obstacle.
    /// </summary>
    public static char[,] m_pattern19 = ToPattern(
        "..ooo..x..ooo..x..ooo..x..ooo.",
        ".....t.......t.......t........",
        "..x..ooo..x..ooo..x..ooo..x...",
        ".........t.......t.......t....",
        "..ooo..x..ooo..x..ooo..x..ooo.",
        ".....t.......t.......t....r...",
        "..x..ooo..x..ooo..x..ooo..x...");

    /// <summary>
    /// Lanes 0 and 4 match, and lanes 2 and 6 match, shells and obstacles alternating with opposite
    /// phase. Traps are on the odd lanes.
    /// </summary>
    public static char[,] m_pattern20 = ToPattern(
        "..t..x..t..x..t..x..t..x..t...",
        "..ooooooooooooooooooooooooooo.",
        "..x..t..x..t..x..t..x..t..x...",
        "..............................",
        "..x..t..x..t..x..t..x..t..x...",
        "..ooooooooooooooooooooooooor..",
        "..t..x..t..x..t..x..t..x..t...");

    /// <summary>
    /// One string per lane, all of the same length.
    /// </summary>
    private static char[,] ToPattern(params string[] lanes)
    {
        // Size comes from the number of strings and the first string's length. A later, longer
        // lane would throw an index error, while a shorter one leaves '\0' cells.
        char[,] pattern = new char[lanes.Length, lanes[0].Length];
        for (int lane = 0; lane < lanes.Length; lane++)
        {
            for (int column = 0; column < lanes[lane].Length; column++)
            {
                // Row index is the lane and column the position along it. For example,
                // m_pattern2[5, 10] is the obstacle 'x'.
                pattern[lane, column] = lanes[lane][column];
            }
        }
        // Each call builds a new array, so every pattern field has its own copy and writes to one
        // do not change another.
        return pattern;
    }
}
