/*
 * Builds a balloon-matching board from the current level's text rows and runs its popping, combo
 * and refill rules. Spawn turns the rows into the validSpawns character grid, lays backing grid
 * sprites behind the cells and instantiates one Balloon per non-'x' cell, choosing the prefab,
 * color and ice from its symbol. PopBalloons is the central path: it damages and scores a list of
 * balloons, looks for a combination among neighbouring specials in that list, runs the matching
 * handler, then fires the remaining specials one by one; most handlers call PopBalloons again, so
 * effects cascade. The balloons list is the shared board state that queries read and that pops,
 * spawns and Update change. Respawn settles balloons and fills empty cells, and Update clears
 * escaped bombs and butterflies and triggers a reshuffle when no move remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class BalloonSpawner : MonoBehaviour {

    /// <summary>
    /// When true, Respawn returns at once, so balloons are neither settled nor refilled after pops.
    /// </summary>
    public bool tutorialMode = false;
    /// <summary>
    /// Optional. When null, AddGridSection creates nothing, every gridSections cell stays null and
    /// ResolveGridSprites has nothing to update.
    /// </summary>
    public GameBoardGridSprites gridSprites;

    /// <summary>
    /// Spawn sets these to the first row's length and the row count; until then they stay 0 and the
    /// loops that use them do nothing.
    /// </summary>
    public int gridWidth = 0;
    public int gridHeight = 0;
    /// <summary>
    /// World distance between neighbouring cell centres, recomputed by Spawn from the column count
    /// and scale.
    /// </summary>
    public Vector2 spacing = Vector2.zero;
    /// <summary>
    /// Set in the inspector as a multiplier (0 is read as 1), then overwritten by Spawn with the
    /// per-cell sprite scale that later sizes grid sections and lightning.
    /// </summary>
    public float scale = 1;

    public GameObject balloonPrefab;
    public GameObject starPrefab;
    public GameObject bombPrefab;
    public GameObject butterflyPrefab;
    public GameObject partyPopperPrefab;
    public GameObject rainbowBalloonPrefab;
    /// <summary>
    /// Live board contents. Each balloon is added once by whichever code spawns it (SpawnBalloon
    /// itself never adds), and is removed when popped below zero health, exploded, disarmed or
    /// replaced.
    /// </summary>
    public List<Balloon> balloons;
    public ParticlePool particlePool;

    /// <summary>
    /// Indexed [row][column], the reverse of validSpawns; a null entry means that cell has no
    /// backing sprite.
    /// </summary>
    List<List<SpriteRenderer>> gridSections = new List<List<SpriteRenderer>>();

    /// <summary>
    /// Half the board's extent. Subtracting it from x*spacing and y*spacing puts the middle cell at
    /// world x,y = 0.
    /// </summary>
    public Vector3 boardOffset = Vector3.zero;
    public Scorer scorer;
    /// <summary>
    /// Indexed [column, row] with one character per cell from the cleaned level rows; 'x' marks a
    /// cell that is not part of the board.
    /// </summary>
    private char[,] validSpawns;

    /// <summary>
    /// Holds the previous frame's movement so isMoving stays true for one extra frame.
    /// </summary>
    private bool _movedLastFrame = false;
    public bool isMoving = false;
    public SoundPool soundPool;
    /// <summary>
    /// Counts the non-'x' cells filled by Spawn; nothing in this class lowers it.
    /// </summary>
    public int spawnCount = 0;
    /// <summary>
    /// Largest pending pop-and-settle delay. ResetMovementDelay only raises it; SpawnSpecial and
    /// Respawn give it to new balloons; Respawn then resets it to 0.
    /// </summary>
    private float _spawnDelay = 0;

    /// <summary>
    /// Flipped on every PopSpecialOfTypeStar call; a star without a Star component blasts along the
    /// line picked by the new value, so such blasts alternate direction.
    /// </summary>
    public bool starVertical = true;
    /// <summary>
    /// Negative means idle. Respawn sets it to half a second, Update counts it down and runs
    /// DetectValidMoves once when it drops below zero.
    /// </summary>
    private float _checkValidMovesCountDown = -1f;

    void Start() {
    }

    /// <summary>
    /// Scans the row from the left and returns the first column that is part of the board. For row
    /// "xxab" it returns 2; a row that is all 'x' returns 0.
    /// </summary>
    public int GetMinX(int yGridPosition) {
        for (int i = 0; i < validSpawns.GetLength(0); i++) {
            char target = validSpawns[i, yGridPosition];
            if (target != 'x') {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Scans from the right; a row that is all 'x' returns the last column index.
    /// </summary>
    public int GetMaxX(int yGridPosition) {
        for (int i = validSpawns.GetLength(0) - 1; i >= 0; i--) {
            char target = validSpawns[i, yGridPosition];
            if (target != 'x') {
                return i;
            }
        }

        return (validSpawns.GetLength(0) - 1);
    }

    /// <summary>
    /// Lowest board row in the column, or 0 when the whole column is 'x'.
    /// </summary>
    public int GetMinY(int xGridPosition) {
        for (int i = 0; i < validSpawns.GetLength(1); i++) {
            char target = validSpawns[xGridPosition, i];
            if (target != 'x') {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Highest board row in the column, or the last row index when the whole column is 'x'.
    /// </summary>
    public int GetMaxY(int xGridPosition) {
        for (int i = validSpawns.GetLength(1)-1; i >= 0; i--) {
            char target = validSpawns[xGridPosition, i];
            if (target != 'x') {
                return i;
            }
        }

        return (validSpawns.GetLength(1) - 1);
    }

    /// <summary>
    /// Makes every cell exactly one character. Spaces are removed first, so "* r *" also becomes
    /// "*r*". Each three-character star token "*c*" or moon token "{c}" is then replaced by a
    /// single special code character. Example: "a b *r* x" becomes "ab", the red-star code and "x",
    /// which is four cells.
    /// </summary>
    string[] CleanRows(string[] rows) {
        List<string> newRows = new List<string>();
        foreach (string row in rows) {
            string newRow = row.Replace(" ", string.Empty);
            newRow = newRow.Replace("*r*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.RED_STAR)));
            newRow = newRow.Replace("*g*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.GREEN_STAR)));
            newRow = newRow.Replace("*b*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.BLUE_STAR)));
            newRow = newRow.Replace("*m*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.MAGENTA_STAR)));
            newRow = newRow.Replace("*y*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.YELLOW_STAR)));
            newRow = newRow.Replace("*o*", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.ORANGE_STAR)));
            newRow = newRow.Replace("{r}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.RED_MOON)));
            newRow = newRow.Replace("{g}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.GREEN_MOON)));
            newRow = newRow.Replace("{b}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.BLUE_MOON)));
            newRow = newRow.Replace("{m}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.MAGENTA_MOON)));
            newRow = newRow.Replace("{y}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.YELLOW_MOON)));
            newRow = newRow.Replace("{o}", string.Format("{0}", System.Convert.ToChar(BalloonColors.SpecialCharCodes.ORANGE_MOON)));
            newRows.Add(newRow);
        }

        return newRows.ToArray();
    }

    public void Spawn() {
        // Reads the active level from StateManager; every row is expected to be at least as long
        // as the first, because each row's characters are indexed up to the first row's length.
        string[] cleanedRows = CleanRows(StateManager.currentLevel.rows);
        // use the first row to determine # of columns
        string firstRow = cleanedRows[0];

        // initialize the grid
        validSpawns = new char[firstRow.Length, cleanedRows.Length];

        // The layout depends only on the column count. With 8 columns and scale 1: gridSpacing =
        // 6.375/8 = 0.796875 and gridSize = 6/8 = 0.75, so each cell sprite is a little smaller
        // than the distance between cells.
        float gridScale = scale;

        if (gridScale == 0) {
            gridScale = 1;
        }

        float gridSize = 0f;
        float gridSpacing = 6.375f / firstRow.Length;
        gridWidth = firstRow.Length;
        gridHeight = cleanedRows.Length;
        gridSize = 6f / firstRow.Length;

        // A non-square layout is only logged and the build continues with the measured width and
        // height.
        if (firstRow.Length != cleanedRows.Length) {
            Debug.LogError("Level did not finish, width of stage does not equal.");
        }

        scale = gridScale * gridSize;

        spacing = new Vector2(gridSpacing, gridSpacing) * gridScale;

        // populate the grid with its value
        for (int x = 0; x < firstRow.Length; x++) {
            for (int y = 0; y < cleanedRows.Length; y++) {
                char[] row = cleanedRows[y].ToCharArray();
                validSpawns[x, y] = row[x];
            }
        }

        // calculate the grid size
        boardOffset = new Vector3((gridWidth - 1) * spacing.x, (gridHeight - 1) * spacing.y, 0);

        boardOffset = boardOffset * 0.5f;

        // populate data lists before placing balloons
        for (int y = 0; y < gridHeight; y++) {
            List<SpriteRenderer> row = new List<SpriteRenderer>();
            gridSections.Add(row);
            for (int x = 0; x < gridWidth; x++) {
                row.Add(null);
            }
        }

        balloons = new List<Balloon>();
        bool isStarOrMoon = false;
        // iterate through grid positions, spawn a balloon if there is one
        for (int x = 0; x < gridWidth; x++) {
            for (int y = 0; y < gridHeight; y++) {
                char spawnSymbol = validSpawns[x, y];
                if (spawnSymbol != 'x') {
                    spawnCount++;
                    Balloon sb = null;
                    isStarOrMoon = false;
                    if (IsBomb(spawnSymbol)) {
                        AddGridSection(x, y);
                        sb = this.SpawnBalloon(x, y, Balloon.BOMB_TYPE);
                        sb.balloonColor = BalloonColors.white;
                        sb.health = int.MaxValue - 1;
                        // The digit is the countdown, so '3' gives a bomb that explodes on its
                        // third move unless it has reached the top of its column.
                        sb.GetComponent<Bomb>().movesRemaining = BombValue(spawnSymbol);
                    } else if (spawnSymbol == '%') {
                        AddGridSection(x, y);
                        sb = this.SpawnBalloon(x, y, Balloon.BUTTERFLY_TYPE);
                        sb.balloonColor = BalloonColors.white;
                        sb.health = int.MaxValue - 1;
                    } else if (spawnSymbol == '=') {
                        AddGridSection(x, y);
                        sb = this.SpawnBalloon(x, y, Balloon.RAINBOW_TYPE);
                        sb.balloonColor = BalloonColors.rainbow;
                    } else if ((byte)spawnSymbol > (byte)BalloonColors.SpecialCharCodes.FIRST && (byte)spawnSymbol < (byte)BalloonColors.SpecialCharCodes.LAST) {
                        AddGridSection(x, y);
                        sb = SpawnFromSpecialCharCode(x, y, (BalloonColors.SpecialCharCodes)spawnSymbol);
                        isStarOrMoon = true;
                    } else {
                        AddGridSection(x, y);
                        sb = this.SpawnBalloon(x, y, Balloon.STANDARD_TYPE);
                    }

                    balloons.Add(sb);
                    // For every symbol except stars and moons, a color mapped from the character
                    // replaces the one set above whenever GetColorByChar maps it to something
                    // other than none.
                    if (BalloonColors.GetColorByChar(spawnSymbol) != BalloonColors.none && !isStarOrMoon) {
                        sb.balloonColor = BalloonColors.GetColorByChar(validSpawns[x, y]);
                    }

                    // 'i', 'f' and 'c' reach the standard branch; they differ only in starting
                    // health and in whether a CreepingChill particle is attached.
                    if (spawnSymbol == 'i') {
                        sb.health = 2;
                        sb.SetIced(true, null);
                    }

                    if (spawnSymbol == 'f') {
                        sb.health = 1;
                        sb.SetIced(true, null);
                    }

                    if (spawnSymbol == 'c') {
                        sb.health = 1;
                        sb.SetIced(true, particlePool.GetParticle("CreepingChill"));
                    }
                }
            }
        }

        // Runs only after every section exists, because each section's sprite depends on which of
        // its four neighbours are present.
        ResolveGridSprites();
    }


    /// <summary>
    /// Gives each existing section its edge or corner sprite; cells without a section are skipped.
    /// </summary>
    void ResolveGridSprites() {
        for (int y = 0; y < gridHeight; y++) {
            for (int x = 0; x < gridWidth; x++) {
                SpriteRenderer sectionRenderer = gridSections[y][x];

                if (sectionRenderer != null) {
                    gridSections[y][x].sprite = GetGridSpriteForPosition(x, y);
                }
            }
        }
    }

    /// <summary>
    /// Looks at the 3x3 block around the balloon (which includes the balloon itself), starts at a
    /// random index and walks the list in a circle, chilling the first standard balloon that has no
    /// creepingChill. Example: with 5 candidates and start 3, it tries 3, 4, 0, 1, 2. If none
    /// qualifies, nothing changes.
    /// </summary>
    public void ChillAdjacentBalloon(Balloon balloon) {
        List<Balloon> adjacents = FindAllInSquare(balloon.gridPosition, 1);

        int startIndex = Random.Range(0, adjacents.Count);
        int index = 0;
        for (int i = 0; i < adjacents.Count; i++) {
            index = startIndex % adjacents.Count;
            if (adjacents[index].type == Balloon.STANDARD_TYPE && adjacents[index].creepingChill == null) {
                ChillBalloon(adjacents[index]);
                break;
            }

            startIndex++;
        }
    }

    /// <summary>
    /// Raises health 0 to 1 so the chilled balloon needs one extra hit; balloons that already have
    /// health keep it.
    /// </summary>
    void ChillBalloon(Balloon balloon) {
        balloon.SetIced(true, particlePool.GetParticle("CreepingChill"));
        balloon.health = (balloon.health == 0 ? 1 : balloon.health);
    }

    /// <summary>
    /// Top is row y+1, bottom is row y-1. A missing neighbour on one side marks an edge: for
    /// example no top, with bottom and right present, gives topLeft. Any combination not listed
    /// falls to middle, including all four present, both left and right present, and an isolated
    /// cell.
    /// </summary>
    private Sprite GetGridSpriteForPosition(int x, int y) {
        // based on neighbors, select the correct sprite
        // determine neighbors
        SpriteRenderer top = null;
        SpriteRenderer bot = null;
        SpriteRenderer left = null;
        SpriteRenderer right = null;

        if (x + 1 < gridWidth) {
            right = gridSections[y][x + 1];
        }

        if (x - 1 >= 0) {
            left = gridSections[y][x - 1];
        }

        if (y + 1 < gridHeight) {
            top = gridSections[y + 1][x];
        }

        if (y - 1 >= 0) {
            bot = gridSections[y - 1][x];
        }

        if (top == null && bot != null && left == null && right != null) {
            return gridSprites.topLeft;
        } else if (top == null && bot != null && left != null && right == null) {
            return gridSprites.topRight;
        } else if (top != null && bot == null && left == null && right != null) {
            return gridSprites.bottomLeft;
        } else if (top != null && bot == null && left != null && right == null) {
            return gridSprites.bottomRight;
        } else if (top == null && bot != null && left == null && right == null) {
            return gridSprites.midTop;
        } else if (top != null && bot == null && left == null && right == null) {
            return gridSprites.midBottom;
        } else if (top == null && bot == null && left == null && right != null) {
            return gridSprites.midLeft;
        } else if (top == null && bot == null && left != null && right == null) {
            return gridSprites.midRight;
        }

        return gridSprites.middle;
    }

    /// <summary>
    /// Each section gets its own GameObject, not parented to the spawner. It uses the same position
    /// formula as SpawnBalloon so it sits under its balloon, and sorting order -5 draws it behind
    /// renderers with a higher order in the same layer. The middle sprite is a placeholder until
    /// ResolveGridSprites runs.
    /// </summary>
    void AddGridSection(int x, int y) {
        // create the right kind of sprite, default is center.
        if (gridSprites == null) {
            return;
        }

        GameObject s = new GameObject("gridSection");
        SpriteRenderer sr = s.AddComponent<SpriteRenderer>();
        sr.sortingOrder = -5;
        sr.sprite = gridSprites.middle;

        Vector3 position = new Vector3(x * spacing.x, y * spacing.y, this.transform.position.z);
        position -= boardOffset;

        s.transform.position = position;
        s.transform.localScale = new Vector3(scale, scale, scale);

        gridSections[y][x] = sr;
    }

    /// <summary>
    /// Moon codes become POPPER_TYPE balloons and star codes become STAR_TYPE balloons, each with
    /// the matching color; any other code returns null.
    /// </summary>
    Balloon SpawnFromSpecialCharCode(int x, int y, BalloonColors.SpecialCharCodes spawnCode) {
        Balloon special = null;

        switch (spawnCode) {
            case BalloonColors.SpecialCharCodes.RED_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.red;
                break;
            case BalloonColors.SpecialCharCodes.GREEN_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.green;
                break;
            case BalloonColors.SpecialCharCodes.BLUE_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.blue;
                break;
            case BalloonColors.SpecialCharCodes.MAGENTA_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.magenta;
                break;
            case BalloonColors.SpecialCharCodes.YELLOW_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.yellow;
                break;
            case BalloonColors.SpecialCharCodes.ORANGE_MOON:
                special = SpawnBalloon(x, y, Balloon.POPPER_TYPE);
                special.balloonColor = BalloonColors.orange;
                break;
            case BalloonColors.SpecialCharCodes.RED_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.red;
                break;
            case BalloonColors.SpecialCharCodes.GREEN_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.green;
                break;
            case BalloonColors.SpecialCharCodes.BLUE_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.blue;
                break;
            case BalloonColors.SpecialCharCodes.MAGENTA_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.magenta;
                break;
            case BalloonColors.SpecialCharCodes.YELLOW_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.yellow;
                break;
            case BalloonColors.SpecialCharCodes.ORANGE_STAR:
                special = SpawnBalloon(x, y, Balloon.STAR_TYPE);
                special.balloonColor = BalloonColors.orange;
                break;
        }

        return special;
    }

    /// <summary>
    /// Called only after IsBomb has matched, so the character is '1' to '9' and int.Parse returns
    /// that digit.
    /// </summary>
    private int BombValue(char spawnSymbol) {
        return int.Parse(spawnSymbol.ToString());
    }

    /// <summary>
    /// '0' is not in the set, so a '0' cell falls through to the other symbol checks.
    /// </summary>
    private bool IsBomb(char ch) {
        char[] chars = { '9', '8', '7', '6', '5', '4', '3', '2', '1' };
        List<char> chList = new List<char>(chars);
        return chList.IndexOf(ch) > -1;
    }

    /// <summary>
    /// A blocker is any bomb or butterfly, or any balloon with health 1 or 2 (iced); balloons at
    /// health 0 do not count.
    /// </summary>
    public int GetBlockerCount() {
        int blockers = 0;
        foreach (Balloon b in balloons) {
            if (b.type == Balloon.BOMB_TYPE || b.type == Balloon.BUTTERFLY_TYPE || b.health == 1 || b.health == 2) {
                blockers++;
            }
        }

        return blockers;
    }

    /// <summary>
    /// Uses the same test as GetBlockerCount but stops at the first match; Update treats false as
    /// the cue to start the final score sequence.
    /// </summary>
    public bool HasBlocker() {
        foreach (Balloon b in balloons) {
            if (b.type == Balloon.BOMB_TYPE || b.type == Balloon.BUTTERFLY_TYPE || b.health == 1 || b.health == 2) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Two separate passes ensure every balloon's OnTurnEnd has run before any balloon resolves its
    /// special conditions.
    /// </summary>
    public void OnTurnEnd() {
        foreach (Balloon b in balloons) {
            b.OnTurnEnd();
        }

        foreach (Balloon b in balloons) {
            b.ResolveSpecialConditions();
        }
    }

    public bool HasSpecial() {
        foreach (Balloon b in balloons) {
            if (b.type == Balloon.POPPER_TYPE || b.type == Balloon.RAINBOW_POPPER_TYPE || b.type == Balloon.RAINBOW_TYPE || b.type == Balloon.RAINBOW_BOMB_TYPE || b.type == Balloon.STAR_TYPE) {
                return true;
            }
        }

        return false;
    }

    public bool HasSpecialOfType(int type) {
        foreach (Balloon b in balloons) {
            if (b.type == type) {
                return true;
            }
        }

        return false;
    }

    private bool HasButterfliesOrBombsRemaining() {
        foreach (Balloon b in balloons) {
            if (b.type == Balloon.BOMB_TYPE || b.type == Balloon.BUTTERFLY_TYPE) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests only the row range; the column is not checked here.
    /// </summary>
    private bool PositionInBounds(Vector2 gridPosition) {
        if (gridPosition.y < 0 || gridPosition.y > (gridHeight - 1)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rows outside the board count as occupied, so FindFreeSlots never returns them. The
    /// squared-distance threshold 0.0025 allows a 0.05 tolerance for float grid positions: (2,
    /// 3.04) against (2, 3) gives 0.0016, which counts as occupied.
    /// </summary>
    public bool CheckGridPositionOccupied(Vector2 gridPosition) {
        if (!PositionInBounds(gridPosition)) {
            return true;
        }

        Vector2 dif = new Vector2();
        foreach (Balloon b in balloons) {
            dif = b.gridPosition - gridPosition;
            if (dif.sqrMagnitude < .0025f) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rows at or above gridHeight are invalid; otherwise a cell is valid unless it is 'x'. It
    /// expects a non-negative x below gridWidth and a non-negative y, as FindFreeSlots supplies.
    /// </summary>
    public bool CheckGridPositionValid(Vector2 gridPosition) {
        if (gridPosition.y >= gridHeight) {
            return false;
        } else if (validSpawns[(int)gridPosition.x, (int)gridPosition.y] != 'x') {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns empty, valid cells in column-major order; each cell check scans the whole balloons
    /// list.
    /// </summary>
    private List<Vector2> FindFreeSlots() {
        List<Vector2> results = new List<Vector2>();

        for (int x = 0; x < gridWidth; x++) {
            for (int y = 0; y < gridHeight; y++) {
                Vector2 position = new Vector2(x, y);
                if (!CheckGridPositionOccupied(position) && CheckGridPositionValid(position)) {
                    results.Add(position);
                }
            }
        }

        return results;
    }

    public void Explode(Vector3 position) {

    }

    /// <summary>
    /// Bombs are gathered first because the second loop can remove a bomb from balloons, and
    /// removing from a list during its own foreach throws. Every bomb ticks down by one with a
    /// bleep. A bomb at 0 or less explodes, leaves the list and ends the game, unless it is already
    /// at the top of its column.
    /// </summary>
    public void MakeMove() {
        List<Balloon> bombs = new List<Balloon>();

        foreach (Balloon b in balloons) {
            if (b.type == Balloon.BOMB_TYPE) {
                bombs.Add(b);
            }
        }

        foreach (Balloon b in bombs) {
            Bomb bs = b.GetComponent<Bomb>();
            bs.movesRemaining--;
            soundPool.PlaySound("POP_CountdownTimerBleep");

            if (bs.movesRemaining < 1 && !IsAtGridTop(bs.gridPosition)) {
                bs.Explode();
                soundPool.PlaySound("POP_BombExplosion_05");
                balloons.Remove(b);
                scorer.DoGameOver();
            }
        }
    }

    /// <summary>
    /// Matches by == on the color value, so balloons still colored rainbow match only a rainbow
    /// search.
    /// </summary>
    private List<Balloon> FindAllOfColor(BalloonColor color) {
        List<Balloon> results = new List<Balloon>();

        foreach (Balloon b in balloons) {
            if (b.balloonColor == color) {
                results.Add(b);
            }
        }

        return results;
    }

    /// <summary>
    /// vertical = true collects the column (same x) and false collects the row (same y).
    /// Mathf.Approximately absorbs float drift in grid positions.
    /// </summary>
    private List<Balloon> FindAllOnLine(Vector3 position, bool vertical) {
        List<Balloon> results = new List<Balloon>();

        foreach (Balloon b in balloons) {
            if (vertical) {
                if (Mathf.Approximately(b.gridPosition.x, position.x)) {
                    results.Add(b);
                }
            } else {
                if (Mathf.Approximately(b.gridPosition.y, position.y)) {
                    results.Add(b);
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the pooled effect is "LightningRed_0" or
    /// "LightningRed_1". The bolt sits at the midpoint of the two balloons at z = -1, is rotated to
    /// point from origin to target, and is scaled by grid distance: 3 cells at scale 0.75 gives
    /// 3*0.75*0.16*0.5 = 0.18.
    /// </summary>
    private void SpawnLightning(Balloon origin, Balloon target, float delay) {
        // spawn the particle and delay its playback
        int particlePoolIndex = Random.Range(0, 2);
        string key = "LightningRed_" + particlePoolIndex;
        GameObject go = particlePool.GetParticle(key);
        PooledParticle pp = go.GetComponent<PooledParticle>();
        pp.SetDelay(delay);

        // position it
        Vector3 spawnPosition = origin.transform.position + target.transform.position;
        spawnPosition = spawnPosition * 0.5f;
        spawnPosition.z = -1;

        Vector3 targetPos = target.transform.position;
        Vector3 selfPos = origin.transform.position;
        float angle = Mathf.Atan2(targetPos.y - selfPos.y, targetPos.x - selfPos.x) * Mathf.Rad2Deg;

        float distance = Vector2.Distance(origin.gridPosition, target.gridPosition);
        Vector3 adjustedScale = Vector3.one * (distance * scale * 0.16f * 0.5f);

        go.transform.position = spawnPosition;
        SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();

        spriteRenderer.color = BalloonColors.GetRandomHue().color;
        // Only the z angle is set, giving a flat 2D rotation toward the target.
        Quaternion q = Quaternion.Euler(Vector3.zero);
        q.eulerAngles = new Vector3(0, 0, angle);
        go.transform.rotation = q;

        go.transform.localScale = adjustedScale;
    }

    /// <summary>
    /// Each target gets a bolt from a randomly chosen origin, which must be a non-empty list.
    /// Delays step by 0.05, the same step PopBalloons uses, so each bolt lines up with its pop.
    /// Example: 4 targets from 0.2 give bolts at 0.2, 0.25, 0.3 and 0.35, and the sound fades from
    /// 0.4 to 1.4.
    /// </summary>
    void CreateLightningCloud(List<Balloon> origins, List<Balloon> targets, float delay) {
        foreach (Balloon s in targets) {
            int originIndex = Random.Range(0, origins.Count);
            Balloon origin = origins[originIndex];
            SpawnLightning(origin, s, delay);
            delay += 0.05f;
        }
        soundPool.FadeOutSound("POP_Lightning_Long", delay, delay + 1);
    }

    /// <summary>
    /// Same as the overload above, with every bolt drawn from the single origin.
    /// </summary>
    void CreateLightningCloud(Balloon origin, List<Balloon> targets, float delay) {
        foreach (Balloon s in targets) {
            SpawnLightning(origin, s, delay);
            delay += 0.05f;
        }
        soundPool.FadeOutSound("POP_Lightning_Long", delay, delay + 1);
    }

    /// <summary>
    /// Half-extents come from power: ceil(power/2), plus one more on one randomly chosen side when
    /// power is even. The box spans gx-x to gx+y and gy-x to gy+y. Power 1 gives 3x3; power 3 gives
    /// 5x5; power 2 with tieX gives 4x4, reaching two cells left and down and one right and up. The
    /// centre balloon is included, and only occupied cells are returned, because balloons rather
    /// than cells are scanned.
    /// </summary>
    private List<Balloon> FindAllInSquare(Vector2 gridPosition, int power) {
        // x *breaks tie*y = 3
        // x *breaks tie*y *breaks tie*y = 5
        // x *breaks tie*y *breaks tie*y *breaks tie*y = 7
        int x = 1, y = 1;
        int tie = Random.Range(0, 2);
        int tieX = 0, tieY = 0;

        if (tie == 0) {
            tieX = 1;
        } else {
            tieY = 1;
        }

        // if the power is odd, do nothing.
        x = Mathf.CeilToInt(power / 2f);
        y = x;
        if (power % 2 == 0) {
            x = x + tieX;
            y = y + tieY;
        }

        List<Balloon> affected = new List<Balloon>();
        foreach (Balloon balloon in balloons) {
            if (balloon.gridPosition.x <= gridPosition.x + y &&
                balloon.gridPosition.x >= gridPosition.x - x &&
                balloon.gridPosition.y <= gridPosition.y + y &&
                balloon.gridPosition.y >= gridPosition.y - x) {
                affected.Add(balloon);
            }
        }

        return affected;
    }

    /// <summary>
    /// Uses the same box as FindAllInSquare, but walks cells instead of balloons and returns every
    /// non-'x' cell in it, whether or not it holds a balloon.
    /// </summary>
    public List<Vector2> FindMoonSpaces(Vector2 gridPosition, int power) {
        // x *breaks tie*y = 3
        // x *breaks tie*y *breaks tie*y = 5
        // x *breaks tie*y *breaks tie*y *breaks tie*y = 7
        int x = 1, y = 1;
        int tie = Random.Range(0, 2);
        int tieX = 0, tieY = 0;

        if (tie == 0) {
            tieX = 1;
        } else {
            tieY = 1;
        }

        // if the power is odd, do nothing.
        x = Mathf.CeilToInt(power / 2f);
        y = x;
        if (power % 2 == 0) {
            x = x + tieX;
            y = y + tieY;
        }

        List<Vector2> affected = new List<Vector2>();

        for (int xi = 0; xi < this.gridWidth; xi++) {
            for (int yi = 0; yi < this.gridHeight; yi++) {
                if (xi <= gridPosition.x + y &&
                    xi >= gridPosition.x - x &&
                    yi <= gridPosition.y + y &&
                    yi >= gridPosition.y - x) {
                    char testChar = this.validSpawns[xi, yi];

                    if (testChar != 'x') {
                        affected.Add(new Vector2(xi, yi));
                    }
                }
            }
        }

        return affected;
    }

    /// <summary>
    /// A rainbow hits every balloon sharing its current color. A rainbow bomb hits a copy of the
    /// whole board; the copy is needed because PopBalloons removes entries from balloons while
    /// walking its target list. Stars and poppers go to their own routines, and other types do
    /// nothing here. Rainbow and rainbow-bomb pops allow chains, so this can recurse.
    /// </summary>
    void PopSpecial(Balloon special, float delay) {
        if (special.type == Balloon.RAINBOW_TYPE) {
            List<Balloon> targets = FindAllOfColor(special.balloonColor);
            CreateLightningCloud(special, targets, delay);
            PopBalloons(targets, true, 1, delay, 0.05f);
        }

        if (special.type == Balloon.STAR_TYPE) {
            PopSpecialOfTypeStar(special, true, 1, delay);
        }

        if (special.type == Balloon.RAINBOW_BOMB_TYPE) {
            List<Balloon> targets = new List<Balloon>(balloons);
            CreateLightningCloud(special, targets, delay);
            PopBalloons(targets, true, 1, delay, 0.05f);
        }

        if (special.type == Balloon.POPPER_TYPE) {
            PopSpecialOfTypePopper(special, delay);
        }
    }

    /// <summary>
    /// Pops the 3x3 block with power 2 and a 0.25 s lag, without combo checks; specials caught in
    /// it still fire individually from PopBalloons. Uncolored rainbows in the block first take the
    /// popper's color, so their own later blast targets that color.
    /// </summary>
    private void PopSpecialOfTypePopper(Balloon special, float delay) {
        List<Balloon> popped = FindAllInSquare(special.gridPosition, 1);
        foreach (Balloon b in popped) {
            if (b.type == Balloon.RAINBOW_TYPE && b.balloonColor == BalloonColors.rainbow) {
                b.balloonColor = special.balloonColor;
            }
        }

        float d = delay + 0.25f;
        PopBalloons(popped, false, 2, d);
    }

    /// <summary>
    /// Blasts fire 0.5 s after the given delay. With no Star component, one line is popped, chosen
    /// by the freshly flipped starVertical. Otherwise vertical pops rows and horizontal pops
    /// columns, and both can run to make a cross. A super star repeats each direction at offsets 0,
    /// -1 and +1: a vertical super star at (4,4) pops rows 4, 3 and 5. Stars caught in a blast are
    /// switched to the other direction, so chained stars cross the line that hit them.
    /// </summary>
    private void PopSpecialOfTypeStar(Balloon special, bool allowSpecialChains, int damage, float delay) {
        Star starP = special.GetComponent<Star>();
        bool isStaggered = (starP == null);

        starVertical = !starVertical;

        float[] staggerShifts = { 0f, -1f, 1f };
        int staggerChecks = (starP != null && starP.super ? 3 : 1);

        Vector3 pos = new Vector3();

        float blastTimestamp = 0.5f + delay;

        if (isStaggered) {
            pos = special.gridPosition;
            List<Balloon> popStock = FindAllOnLine(pos, !starVertical);

            foreach (Balloon b in popStock) {
                if (b.type == Balloon.RAINBOW_TYPE && b.balloonColor == BalloonColors.rainbow) {
                    b.balloonColor = special.balloonColor;
                }
            }
            PopBalloons(popStock, allowSpecialChains, damage, blastTimestamp);
        } else {
            if (starP.vertical) {
                for (int i = 0; i < staggerChecks; i++) {
                    pos = special.gridPosition;
                    pos.y = pos.y + staggerShifts[i];
                    List<Balloon> popStock = FindAllOnLine(pos, false);

                    foreach (Balloon b in popStock) {
                        if (b.type == Balloon.RAINBOW_TYPE && b.balloonColor == BalloonColors.rainbow) {
                            b.balloonColor = special.balloonColor;
                        }

                        if (b.type == Balloon.STAR_TYPE) {
                            Star starOther = b.GetComponent<Star>();
                            if (starOther != null) {
                                starOther.vertical = false;
                                starOther.horizontal = true;
                            }
                        }
                    }
                    PopBalloons(popStock, allowSpecialChains, damage, blastTimestamp);
                }
            }
            if (starP.horizontal) {
                for (int i = 0; i < staggerChecks; i++) {
                    pos = special.gridPosition;
                    pos.x = pos.x + staggerShifts[i];
                    List<Balloon> popStock = FindAllOnLine(pos, true);

                    foreach (Balloon b in popStock) {
                        if (b.type == Balloon.RAINBOW_TYPE && b.balloonColor == BalloonColors.rainbow) {
                            b.balloonColor = special.balloonColor;
                        }

                        if (b.type == Balloon.STAR_TYPE) {
                            Star starOther = b.GetComponent<Star>();
                            if (starOther != null) {
                                starOther.vertical = true;
                                starOther.horizontal = false;
                            }
                        }
                    }
                    PopBalloons(popStock, allowSpecialChains, damage, blastTimestamp);
                }
            }
        }
    }

    public void ResetPopDelay() {
    }

    /// <summary>
    /// Gives each star that has neither direction set an orientation from its neighbour in the pop
    /// list: the next entry, or the previous one for the last entry. A neighbour in the same column
    /// makes it horizontal, otherwise vertical; a neighbouring star makes it both. Lists shorter
    /// than two are left alone.
    /// </summary>
    private void ResolveStarDirections(List<Balloon> balloonsToPop) {
        if (balloonsToPop.Count < 2) {
            return;
        }

        Star star = null;
        int neighborIndex = 0;

        for (int i = 0; i < balloonsToPop.Count; i++) {
            if (balloonsToPop[i].type == Balloon.STAR_TYPE) {
                star = balloonsToPop[i].GetComponent<Star>();
                if (star != null && !star.horizontal && !star.vertical) {
                    if (i == (balloonsToPop.Count - 1)) {
                        neighborIndex = (i - 1);
                    } else {
                        neighborIndex = (i + 1);
                    }

                    if (Mathf.Approximately(balloonsToPop[i].gridPosition.x, balloonsToPop[neighborIndex].gridPosition.x)) {
                        star.vertical = false;
                        star.horizontal = true;
                    } else {
                        star.vertical = true;
                        star.horizontal = false;
                    }

                    if (balloonsToPop[neighborIndex].type == Balloon.STAR_TYPE) {
                        star.vertical = true;
                        star.horizontal = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds 0.7 s of pop time, then raises every balloon's movementDelay and _spawnDelay to at
    /// least that value, never lowering them. Example: a pop delay of 0.35 holds movement until
    /// 1.05.
    /// </summary>
    public void ResetMovementDelay(float delay) {
        delay += 0.7f; // factor in pop time
        foreach (Balloon b in balloons) {
            if (delay > b.movementDelay) {
                b.movementDelay = delay;
            }
        }

        if (_spawnDelay < delay) {
            _spawnDelay = delay;
        }
    }

    /// <summary>
    /// Pops every listed balloon, staggering each by delayIncrement, and removes those left below
    /// zero health. Every non-standard balloon, including bombs and butterflies, is collected as a
    /// special. Example: 3 balloons from 0.2 with step 0.05 pop at 0.2, 0.25 and 0.3, and the
    /// combos, specials and movement hold that follow all use 0.35.
    /// </summary>
    public void PopBalloons(List<Balloon> balloonsToPop, bool allowSpecialChains, int popPower, float popDelay, float delayIncrement = 0f) {
        ResolveStarDirections(balloonsToPop);

        List<Balloon> specials = new List<Balloon>();

        foreach (Balloon b in balloonsToPop) {
            b.Pop(popDelay, popPower);
            if (b.health < 0) {
                balloons.Remove(b);
            }

            if (b.type != Balloon.STANDARD_TYPE) {
                specials.Add(b);
            }

            popDelay += delayIncrement;
        }

        scorer.AddBalloons(balloonsToPop);

        bool usedChain = false;
        List<Balloon> specialsUsedInChain = new List<Balloon>();
        // CheckSpecialChain returns a single value, so at most one branch runs. Each handler
        // receives every special in this pop, not only the chain members. STAR_STAR has no branch
        // and two stars never produce it, so paired stars just fire individually.
        if (allowSpecialChains) {
            SpecialChainType specialChain = CheckSpecialChain(balloonsToPop, specialsUsedInChain);

            if (specialChain == SpecialChainType.RAINBOW_RAINBOW_RAINBOW && !usedChain) {
                PopRainbowRainbowRainbow(specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.MOON_MOON_MOON && !usedChain) {
                PopMoonMoonMoon(specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.STAR_STAR_STAR && !usedChain) {
                PopStarStarStar(specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.MOON_MOON_STAR && !usedChain) {
                PopMoonMoonStar(specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.MOON_STAR_STAR && !usedChain) {
                PopMoonStarStar(specials, popDelay);
                usedChain = true;
            }
            
            if (specialChain == SpecialChainType.RAINBOW_MOON_MOON && !usedChain) {
                PopRainbowRainbowMoon(balloonsToPop, specials, 2, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.RAINBOW_STAR_STAR && !usedChain) {
                PopRainbowRainbowStar(balloonsToPop, specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.RAINBOW_RAINBOW_STAR && !usedChain) {
                PopRainbowRainbowStar(balloonsToPop, specials, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.RAINBOW_RAINBOW_MOON && !usedChain) {
                PopRainbowRainbowMoon(balloonsToPop, specials, 1, popDelay);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.RAINBOW_RAINBOW && !usedChain) {
                // Takes the first standard balloon's color in the pop list as the preferred color;
                // it stays none when the list has no standard balloon.
                BalloonColor color = BalloonColors.none;
                foreach (Balloon b in balloonsToPop) {
                    if (b.type == Balloon.STANDARD_TYPE) {
                        color = b.balloonColor;
                        break;
                    }
                }
                MultiRainbow(specials, color, BalloonColors.none, 1, popDelay);
                usedChain = true;
            }
            
            if (specialChain == SpecialChainType.RAINBOW_MOON_STAR && !usedChain) {
                SuperPop(specials);
                usedChain = true;
            }

            if (specialChain == SpecialChainType.RAINBOW_STAR && !usedChain) {
                StarRainbow(specials, popDelay);
                usedChain = true;
            }
            
            if (specialChain == SpecialChainType.RAINBOW_MOON && !usedChain) {
                PopperRainbow(specials, popDelay);
                usedChain = true;
            }
            
            if (specialChain == SpecialChainType.MOON_STAR && !usedChain) {
                PopStarPopper(specials, popDelay);
                usedChain = true;
            }
            
            if (specialChain == SpecialChainType.MOON_MOON && !usedChain) {
                PopPoppers(specials, popDelay);
                usedChain = true;
            }
        }

        // Chain members were already used by the combo handler; every other special, chain handler
        // or not, fires its own effect at the final delay.
        foreach (Balloon special in specials) {
            // only pop specials that are not in chains
            if (!specialsUsedInChain.Contains(special)) {
                PopSpecial(special, popDelay);
            }
        }

        ResetMovementDelay(popDelay);
    }

    /// <summary>
    /// Slides along the list in order, scoring each adjacent pair and triple made only of
    /// non-standard balloons, and keeps the highest enum value; a tie keeps the earlier find.
    /// Example: [standard, moon, star, moon] yields MOON_STAR from the pair, then MOON_MOON_STAR
    /// from the triple, which wins; the members of the winner are kept in specialsUsedInChain.
    /// Lists with fewer than two entries return NONE.
    /// </summary>
    private SpecialChainType CheckSpecialChain(List<Balloon> bs, List<Balloon> specialsUsedInChain) {
        int currIndex = 0;
        int nextIndex = 0;
        int nextIndex2 = 0;
        SpecialChainType best = SpecialChainType.NONE;
        SpecialChainType check = SpecialChainType.NONE;
        for (int i = 0; (i + 1) < bs.Count; i++) {
            currIndex = i;
            nextIndex = i + 1;
            nextIndex2 = i + 2;

            if (nextIndex < bs.Count && bs[currIndex].type != Balloon.STANDARD_TYPE && bs[nextIndex].type != Balloon.STANDARD_TYPE) {
                check = GetSpecialChainTwo(bs[currIndex], bs[nextIndex]);

                if (check > best) {
                    specialsUsedInChain.Clear();
                    specialsUsedInChain.Add(bs[currIndex]);
                    specialsUsedInChain.Add(bs[nextIndex]);
                    best = check;
                }

                if (nextIndex2 < bs.Count && bs[currIndex].type != Balloon.STANDARD_TYPE && bs[nextIndex].type != Balloon.STANDARD_TYPE && bs[nextIndex2].type != Balloon.STANDARD_TYPE) {
                    check = GetSpecialChainThree(bs[currIndex], bs[nextIndex], bs[nextIndex2]);
                    if (check > best) {
                        specialsUsedInChain.Clear();
                        specialsUsedInChain.Add(bs[currIndex]);
                        specialsUsedInChain.Add(bs[nextIndex]);
                        specialsUsedInChain.Add(bs[nextIndex2]);
                        best = check;
                    }
                }
            }
        }
        return best;
    }

    /// <summary>
    /// counts is indexed by balloon type, so every type value must be below 8. The order of the
    /// checks decides the result when more than one could match.
    /// </summary>
    SpecialChainType GetSpecialChainTwo(Balloon first, Balloon second) {
        int[] counts = new int[8];
        counts[first.type]++;
        counts[second.type]++;

        // Every rule's counts add up to two, so a pair containing any type other than rainbow,
        // popper or star returns NONE.
        if (counts[Balloon.RAINBOW_TYPE] == 2) {
            return SpecialChainType.RAINBOW_RAINBOW;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 1 && counts[Balloon.POPPER_TYPE] == 1) {
            return SpecialChainType.RAINBOW_MOON;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 1 && counts[Balloon.STAR_TYPE] == 1) {
            return SpecialChainType.RAINBOW_STAR;
        }

        if (counts[Balloon.POPPER_TYPE] == 2) {
            return SpecialChainType.MOON_MOON;
        }

        if (counts[Balloon.POPPER_TYPE] == 1 && counts[Balloon.STAR_TYPE] == 1) {
            return SpecialChainType.MOON_STAR;
        }

        return SpecialChainType.NONE;
    }

    /// <summary>
    /// Same scheme for three balloons; every rule's counts add up to three, so a triple containing
    /// any type other than rainbow, popper or star returns NONE. More rainbows are checked first,
    /// then more poppers.
    /// </summary>
    SpecialChainType GetSpecialChainThree(Balloon first, Balloon second, Balloon third) {
        int[] counts = new int[8];
        counts[first.type]++;
        counts[second.type]++;
        counts[third.type]++;

        if (counts[Balloon.RAINBOW_TYPE] == 3) {
            return SpecialChainType.RAINBOW_RAINBOW_RAINBOW;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 2 && counts[Balloon.POPPER_TYPE] == 1) {
            return SpecialChainType.RAINBOW_RAINBOW_MOON;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 2 && counts[Balloon.STAR_TYPE] == 1) {
            return SpecialChainType.RAINBOW_RAINBOW_STAR;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 1 && counts[Balloon.POPPER_TYPE] == 2) {
            return SpecialChainType.RAINBOW_MOON_MOON;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 1 && counts[Balloon.POPPER_TYPE] == 1 && counts[Balloon.STAR_TYPE] == 1) {
            return SpecialChainType.RAINBOW_MOON_STAR;
        }

        if (counts[Balloon.RAINBOW_TYPE] == 1 && counts[Balloon.STAR_TYPE] == 2) {
            return SpecialChainType.RAINBOW_STAR_STAR;
        }

        if (counts[Balloon.POPPER_TYPE] == 3) {
            return SpecialChainType.MOON_MOON_MOON;
        }

        if (counts[Balloon.POPPER_TYPE] == 2 && counts[Balloon.STAR_TYPE] == 1) {
            return SpecialChainType.MOON_MOON_STAR;
        }

        if (counts[Balloon.POPPER_TYPE] == 1 && counts[Balloon.STAR_TYPE] == 2) {
            return SpecialChainType.MOON_STAR_STAR;
        }
        
        if (counts[Balloon.STAR_TYPE] == 3) {
            return SpecialChainType.STAR_STAR_STAR;
        }

        return SpecialChainType.NONE;
    }

    private void PopRainbowMoonMoon(List<Balloon> balloonsToPop, List<Balloon> specials) {

    }

    /// <summary>
    /// The last popper in specials supplies the color. Each balloon of that color at health 0 is
    /// popped, removed and replaced by a star of the same color with a random direction; these
    /// stars are never added to balloons, and each fires a star blast at once. Iterating the
    /// FindAllOfColor copy lets balloons shrink safely during the loop. Finally every special,
    /// including the chain's star, fires a popper blast and a moon burst.
    /// </summary>
    private void PopMoonMoonStar(List<Balloon> specials, float delay) {
        Balloon moon = null;
        foreach (Balloon s in specials) {
            if (s.type == Balloon.POPPER_TYPE) {
                moon = s;
            }
        }

        if (moon == null) {
            return;
        }

        List<Balloon> bs = FindAllOfColor(moon.balloonColor);
        List<Star> morphers = new List<Star>();
        foreach (Balloon b in bs) {
            if (b.health == 0) {
                b.Pop(0, 1);
                balloons.Remove(b);
                Balloon morph = SpawnBalloon((int)b.gridPosition.x, (int)b.gridPosition.y, Balloon.STAR_TYPE);
                morph.balloonColor = moon.balloonColor;
                Star starP = morph.GetComponent<Star>();
                if (Random.value < 0.5f) {
                    starP.vertical = true;
                    starP.horizontal = false;
                } else {
                    starP.vertical = false;
                    starP.horizontal = true;
                }
                morphers.Add(starP);
            }
        }

        foreach (Star m in morphers) {
            m.Pop(delay, 1);
            PopSpecialOfTypeStar(m, true, 1, delay);
            balloons.Remove(m);
        }

        foreach (Balloon special in specials) {
            PopSpecialOfTypePopper(special, delay);
            special.MoonBurst();
        }
    }

    /// <summary>
    /// Like PopMoonMoonStar, but each health-0 balloon of the popper's color is replaced by a
    /// temporary popper that is popped and fires its 3x3 blast straight away; then every special
    /// fires a popper blast.
    /// </summary>
    private void PopMoonMoonMoon(List<Balloon> specials, float delay) {
        Balloon moon = null;
        foreach (Balloon s in specials) {
            if (s.type == Balloon.POPPER_TYPE) {
                moon = s;
            }
        }

        if (moon == null) {
            return;
        }

        List<Balloon> bs = FindAllOfColor(moon.balloonColor);
        foreach (Balloon b in bs) {
            if (b.health == 0) {
                b.Pop(0, 1);
                balloons.Remove(b);
                Balloon morph = SpawnBalloon((int)b.gridPosition.x, (int)b.gridPosition.y, Balloon.POPPER_TYPE);
                morph.balloonColor = moon.balloonColor;
                morph.Pop(0, 1);
                balloons.Remove(morph);
                PopSpecialOfTypePopper(morph, delay);
            }
        }

        foreach (Balloon special in specials) {
            PopSpecialOfTypePopper(special, delay);
        }
    }

    /// <summary>
    /// Every popper and star fires a popper blast. Each star with a Star component is also forced
    /// into both directions, fires a power-2 cross, then a second popper blast and a moon burst.
    /// </summary>
    private void PopMoonStarStar(List<Balloon> specials, float delay) {
        foreach (Balloon special in specials) {
            if (special.type == Balloon.POPPER_TYPE || special.type == Balloon.STAR_TYPE) {
                PopSpecialOfTypePopper(special, delay);
            }

            if (special.type == Balloon.STAR_TYPE) {
                Star starP = special.GetComponent<Star>();
                if (starP) {
                    starP.vertical = true;
                    starP.horizontal = true;
                    PopSpecialOfTypeStar(special, true, 2, delay);
                    PopSpecialOfTypePopper(special, delay);
                    special.MoonBurst();
                }
            }
        }
    }

    /// <summary>
    /// For each star, standard balloons of its color at health 0 in its column and row are morphed
    /// by that star, and then the star fires a power-2 cross with chaining disabled.
    /// </summary>
    private void PopStarStarStar(List<Balloon> specials, float delay) {
        foreach (Balloon special in specials) {
            if (special.type == Balloon.STAR_TYPE) {
                // find targets
                List<Balloon> horizontal = FindAllOnLine(special.gridPosition, true);
                List<Balloon> vertical = FindAllOnLine(special.gridPosition, false);

                foreach (Balloon h in horizontal) {
                    if (h.type == Balloon.STANDARD_TYPE && h.balloonColor == special.balloonColor && h.health == 0) {
                        h.Morph(special);
                    }
                }

                foreach (Balloon v in vertical) {
                    if (v.type == Balloon.STANDARD_TYPE && v.balloonColor == special.balloonColor && v.health == 0) {
                        v.Morph(special);
                    }
                }

                Star starP = special.GetComponent<Star>();
                if (starP) {
                    starP.vertical = true;
                    starP.horizontal = true;
                    PopSpecialOfTypeStar(special, false, 2, delay);
                }
            }
        }
    }

    /// <summary>
    /// The color starts as the first standard balloon's color in the pop and is replaced by the
    /// first star's color. That star is forced into a cross, and its blast follows the two-color
    /// rainbow sweep.
    /// </summary>
    private void PopRainbowRainbowStar(List<Balloon> balloonsToPop, List<Balloon> specials, float delay) {
        BalloonColor selectColor = BalloonColors.none;
        foreach (Balloon b in balloonsToPop) {
            if (b.type == Balloon.STANDARD_TYPE) {
                selectColor = b.balloonColor;
                break;
            }
        }

        Balloon star = null;
        BalloonColor ignoreColor = BalloonColors.none;

        foreach (Balloon s in specials) {
            if (s.type == Balloon.STAR_TYPE) {
                star = s;
                Star starP = star.GetComponent<Star>();
                starP.horizontal = starP.vertical = true;
                selectColor = s.balloonColor;
                break;
            }
        }

        MultiRainbow(specials, selectColor, ignoreColor, 1, delay);

        if (star != null) {
            PopSpecialOfTypeStar(star, true, 1, delay);
        }
    }

    /// <summary>
    /// The first popper's color is preferred. Every special, rainbows included, fires a 3x3 popper
    /// blast and a moon burst before the two-color rainbow sweep; damage is 2 for one rainbow with
    /// two moons and 1 for two rainbows with one moon.
    /// </summary>
    private void PopRainbowRainbowMoon(List<Balloon> balloonsToPop, List<Balloon> specials, int damage, float delay) {
        BalloonColor selectColor = BalloonColors.none;
        BalloonColor ignoreColor = BalloonColors.none;

        foreach (Balloon s in specials) {
            if (s.type == Balloon.POPPER_TYPE) {
                selectColor = s.balloonColor;
                break;
            }
        }

        foreach (Balloon s in specials) {
            PopSpecialOfTypePopper(s, delay);
            s.MoonBurst();
        }

        MultiRainbow(specials, selectColor, ignoreColor, damage, delay);
    }

    /// <summary>
    /// Copies the whole board so PopBalloons can remove entries from balloons while walking the
    /// list, then pops everything with lightning from random chain members.
    /// </summary>
    public void PopRainbowRainbowRainbow(List<Balloon> specials, float delay) {
        List<Balloon> affected = new List<Balloon>(balloons);
        CreateLightningCloud(specials, affected, delay);
        PopBalloons(affected, true, 1, delay, 0.05f);
    }

    /// <summary>
    /// Chooses one standard balloon at health 0 at random and replaces it with a star of the same
    /// color. The star is added to balloons before the original is popped and removed, so the cell
    /// is never empty in the list. Nothing happens when there are no candidates.
    /// </summary>
    public void StarifyOneRandomBalloon() {
        List<Balloon> candidates = new List<Balloon>();

        foreach (Balloon balloon in balloons) {
            if (balloon.type == Balloon.STANDARD_TYPE && balloon.health == 0) {
                candidates.Add(balloon);
            }
        }

        if (candidates.Count > 0) {
            int roll = Random.Range(0, candidates.Count);
            Balloon target = candidates[roll];
            Balloon spawn = SpawnBalloon((int)target.gridPosition.x, (int)target.gridPosition.y, Balloon.STAR_TYPE);
            spawn.balloonColor = target.balloonColor;
            balloons.Add(spawn);
            target.StarBurst();
            target.PlaySound("POP_UI_Bleep_01");
            target.Pop(0, 1);
            balloons.Remove(target);
        }
    }

    /// <summary>
    /// Returns the level color with the strictly greatest count; ties keep the earlier color, and
    /// when every count is zero it returns blue.
    /// </summary>
    public BalloonColor FindMostColor() {
        int most = 0;
        BalloonColor mostColor = BalloonColors.blue;

        for (int i = 0; i < StateManager.currentLevel.colors.Length; i++) {
            List<Balloon> results = FindAllOfColor(StateManager.currentLevel.colors[i]);
            if (results.Count > most) {
                mostColor = StateManager.currentLevel.colors[i];
                most = results.Count;
            }
        }

        return mostColor;
    }

    /// <summary>
    /// Stops at the first balloon that is not standard, butterfly or bomb, so at most one special
    /// is popped per call, at power 3 with chaining disabled and after the pending spawn delay.
    /// Because the break comes at that special, only it gets a random star direction or the most
    /// common color. Returns whether anything was popped.
    /// </summary>
    public bool DoLastMove() {
        List<Balloon> balloonsToPop = new List<Balloon>();
        // first look for stars to point horizontal or vertical
        foreach (Balloon b in balloons) {
            if (b.type == Balloon.STAR_TYPE) {
                Star starP = b.GetComponent<Star>();
                if (starP != null) {
                    if (Random.value > 0.5f) {
                        starP.vertical = true;
                    } else {
                        starP.horizontal = true;
                    }
                }
            }

            if (b.type == Balloon.RAINBOW_TYPE) {
                b.balloonColor = FindMostColor();
            }

            if (b.type != Balloon.STANDARD_TYPE && b.type != Balloon.BUTTERFLY_TYPE && b.type != Balloon.BOMB_TYPE) {
                balloonsToPop.Add(b);
                break;
            }
        }
        PopBalloons(balloonsToPop, false, 3, _spawnDelay);

        return (balloonsToPop.Count > 0);
    }

    /// <summary>
    /// Uses the first special's color, gathers the 3x3 block around each balloon of that color
    /// (overlapping blocks repeat balloons), and morphs each gathered balloon with the last star or
    /// rainbow bomb among the specials. The morpher temporarily takes each target's color, so
    /// morphed balloons keep their own color; it gets its real color back afterwards. It needs such
    /// a morpher, which the moon-star-rainbow chain supplies.
    /// </summary>
    void SuperPop(List<Balloon> specials) {
        List<Balloon> balloonsToPop = new List<Balloon>();
        List<Balloon> targets = FindAllOfColor(specials[0].balloonColor);
        foreach (Balloon b in targets) {
            balloonsToPop.AddRange(FindAllInSquare(b.gridPosition, 1));
        }

        Balloon morpher = null;
        foreach (Balloon b in specials) {
            if (b.type == Balloon.STAR_TYPE || b.type == Balloon.RAINBOW_BOMB_TYPE) {
                morpher = b;
            }
        }

        BalloonColor realColor = morpher.balloonColor;
        foreach (Balloon popped in balloonsToPop) {
            morpher.balloonColor = popped.balloonColor;
            popped.Morph(morpher);
        }

        morpher.balloonColor = realColor;
    }

    /// <summary>
    /// Each special's 3x3 block pops at once with power 2; the delay applies only to the final
    /// sweep of every balloon matching the first special's color.
    /// </summary>
    void PopPoppers(List<Balloon> specials, float delay) {
        foreach (Balloon special in specials) {
            List<Balloon> popped = FindAllInSquare(special.gridPosition, 1);
            foreach (Balloon b in popped) {
                if (b.type == Balloon.RAINBOW_TYPE && b.balloonColor == BalloonColors.rainbow) {
                    b.balloonColor = special.balloonColor;
                }
            }

            PopBalloons(popped, true, 2, 0);
        }

        List<Balloon> all = FindAllOfColor(specials[0].balloonColor);
        PopBalloons(all, true, 1, delay);
    }

    /// <summary>
    /// Poppers fire their 3x3 blast; stars are forced into both directions and fire a power-2
    /// cross.
    /// </summary>
    void PopStarPopper(List<Balloon> specials, float delay) {
        foreach (Balloon special in specials) {
            if (special.type == Balloon.POPPER_TYPE) {
                PopSpecialOfTypePopper(special, delay);
            }

            if (special.type == Balloon.STAR_TYPE) {
                Star starP = special.GetComponent<Star>();
                if (starP != null) {
                    starP.vertical = true;
                    starP.horizontal = true;
                }
                PopSpecialOfTypeStar(special, true, 2, delay);
            }
        }
    }

    /// <summary>
    /// Tracks the two level colors with the most balloons, skipping ignoreColor. Example: red 5,
    /// blue 8, green 6 gives red, then blue with red second, then green replacing red as second. A
    /// selectColor outside the top two replaces the second group. Both groups are found before any
    /// pop and then popped with lightning and chaining. selectColor is cleared when it equals
    /// ignoreColor.
    /// </summary>
    void MultiRainbow(List<Balloon> specials, BalloonColor selectColor, BalloonColor ignoreColor, int damage, float delay) {
        if (ignoreColor == selectColor) {
            selectColor = BalloonColors.none;
        }

        List<Balloon> affectedOne = new List<Balloon>();
        List<Balloon> affectedTwo = new List<Balloon>();
        BalloonColor colorOne = BalloonColors.none;
        BalloonColor colorTwo = BalloonColors.none;

        for (int i = 0; i < StateManager.currentLevel.colors.Length; i++) {
            if (ignoreColor != BalloonColors.none && ignoreColor == StateManager.currentLevel.colors[i]) {
                continue;
            }

            List<Balloon> balloonStock = FindAllOfColor(StateManager.currentLevel.colors[i]);

            if (balloonStock.Count > affectedTwo.Count) {
                if (balloonStock.Count > affectedOne.Count) {
                    affectedTwo = affectedOne;
                    affectedOne = balloonStock;
                    colorTwo = colorOne;
                    colorOne = StateManager.currentLevel.colors[i];
                } else {
                    affectedTwo = balloonStock;
                    colorTwo = StateManager.currentLevel.colors[i];
                }
            }
        }

        if (selectColor != BalloonColors.none) {
            if (colorOne != selectColor && colorTwo != selectColor) {
                affectedTwo = FindAllOfColor(selectColor);
            }
        }

        if (affectedOne.Count > 0) {
            CreateLightningCloud(specials, affectedOne, delay);
            PopBalloons(affectedOne, true, damage, delay, 0.05f);
        }

        if (affectedTwo.Count > 0) {
            CreateLightningCloud(specials, affectedTwo, delay);
            PopBalloons(affectedTwo, true, damage, delay, 0.05f);
        }
    }

    /// <summary>
    /// The first special sets the target color and is the lightning origin. The chain's star is
    /// forced into a cross and blasts before the color sweep; the rainbow-star chain supplies that
    /// star.
    /// </summary>
    void StarRainbow(List<Balloon> specials, float delay) {
        List<Balloon> popped = FindAllOfColor(specials[0].balloonColor);
        CreateLightningCloud(specials[0], popped, delay);

        Balloon star = null;
        foreach (Balloon s in specials) {
            if (s.type == Balloon.STAR_TYPE) {
                star = s;
                Star starP = s.GetComponent<Star>();
                if (starP) {
                    starP.horizontal = true;
                    starP.vertical = true;
                }
            }
        }

        PopSpecialOfTypeStar(star, true, 1, delay);
        PopBalloons(popped, true, 1, delay, 0.05f);
    }

    /// <summary>
    /// The first special sets the target color. Each rainbow among the specials pops its 3x3 block
    /// at once with power 2, turning uncolored rainbows in it to its own color, before the
    /// staggered color sweep.
    /// </summary>
    void PopperRainbow(List<Balloon> specials, float delay) {
        List<Balloon> popped = FindAllOfColor(specials[0].balloonColor);
        CreateLightningCloud(specials[0], popped, delay);

        foreach (Balloon b in specials) {
            if (b.type == Balloon.RAINBOW_TYPE) {
                List<Balloon> results = FindAllInSquare(b.gridPosition, 1);
                foreach (Balloon res in results) {
                    if (res.type == Balloon.RAINBOW_TYPE && res.balloonColor == BalloonColors.rainbow) {
                        res.balloonColor = b.balloonColor;
                    }
                }

                PopBalloons(results, true, 2, 0);
            }
        }
        PopBalloons(popped, true, 1, delay, 0.05f);
    }

    /// <summary>
    /// Unlike SpawnBalloon alone, this adds the new balloon to the board and holds it until pending
    /// pops finish.
    /// </summary>
    public void SpawnSpecial(Vector2 gridPosition, int type, BalloonColor color) {
        Balloon b = SpawnBalloon((int)gridPosition.x, (int)gridPosition.y, type);
        b.type = type;
        b.balloonColor = color;
        b.movementDelay = _spawnDelay;
        balloons.Add(b);
    }

    /// <summary>
    /// Runs gridHeight-1 settling passes. In each, every balloon keeps calling UpdateGridPosition
    /// until it reports no further change, and its target is refreshed after each repeat call.
    /// Empty valid cells are then filled with standard balloons, and a valid-move check is
    /// scheduled half a second later.
    /// </summary>
    public void Respawn() {
        if (tutorialMode) {
            return;
        }

        _checkValidMovesCountDown = .5f;
        for (int row = 0; row < gridHeight - 1; row++) {
            foreach (Balloon b in balloons) {
                bool needsUpdate = b.UpdateGridPosition();
                while (needsUpdate) {
                    needsUpdate = b.UpdateGridPosition();
                    b.targetPosition = b.TargetFromGrid();
                }
            }
        }

        List<Vector2> freeSlots = FindFreeSlots();

        float minY = Mathf.Infinity;
        float maxY = Mathf.NegativeInfinity;
        foreach (Vector2 slot in freeSlots) {
            minY = Mathf.Min(minY, slot.y);
            maxY = Mathf.Max(maxY, slot.y);
        }
        float offsetY = maxY - minY;

        // New balloons start below their cells by (1 + row span) * spacing.y + 4, with a random
        // sideways jitter of up to 20 percent of a cell, and travel up to their targets. Example:
        // free rows 5 to 7 at 0.8 spacing puts them 3*0.8+4 = 6.4 lower. With no free slots this
        // loop does not run.
        foreach (Vector2 slot in freeSlots) {
            Balloon b = SpawnBalloon((int)slot.x, (int)slot.y, Balloon.STANDARD_TYPE);
            Vector3 pos = b.transform.position;
            pos.y -= (1 + offsetY) * spacing.y + 4;
            pos.x += Random.Range(-spacing.x * .2f, spacing.x * .2f);
            b.transform.position = pos;
            b.movementDelay = _spawnDelay;
            balloons.Add(b);
        }

        // Cleared so later spawns do not inherit this pop's hold.
        _spawnDelay = 0;
    }

    /// <summary>
    /// Stars and rainbow bombs share the star prefab, and unknown types use the plain balloon
    /// prefab. The target starts at the spawn point, so the balloon is at rest unless the caller
    /// moves it. Setting transform.parent keeps the world position in Unity. The balloon is not
    /// added to balloons; callers that want it on the board add it themselves.
    /// </summary>
    Balloon SpawnBalloon(int x, int y, int type) {
        Vector3 position = new Vector3(x * spacing.x, y * spacing.y, this.transform.position.z);
        position -= boardOffset;
        Quaternion rotation = Quaternion.identity;

        GameObject go = null;

        if (type == Balloon.BOMB_TYPE) {
            go = (GameObject)GameObject.Instantiate(bombPrefab, position, rotation);
        } else if (type == Balloon.BUTTERFLY_TYPE) {
            go = (GameObject)GameObject.Instantiate(butterflyPrefab, position, rotation);
        } else if (type == Balloon.STAR_TYPE || type == Balloon.RAINBOW_BOMB_TYPE) {
            go = (GameObject)GameObject.Instantiate(starPrefab, position, rotation);
        } else if (type == Balloon.POPPER_TYPE) {
            go = (GameObject)GameObject.Instantiate(partyPopperPrefab, position, rotation);
        } else if (type == Balloon.RAINBOW_TYPE) {
            go = (GameObject)GameObject.Instantiate(rainbowBalloonPrefab, position, rotation);
        } else  {
            go = (GameObject)GameObject.Instantiate(balloonPrefab, position, rotation);
        }

        Balloon b = go.GetComponent<Balloon>();

        b.transform.parent = this.transform;

        b.targetPosition = position;

        b.gridPosition = new Vector2(x, y);

        b.spawner = this;

        b.type = type;

        b.soundPool = soundPool;

        return b;
    }

    /// <summary>
    /// True when no board cell exists above this one in its column, so the top row always
    /// qualifies. Example: at y=5 with rows 6 and 7 both 'x' in that column it returns true.
    /// </summary>
    bool IsAtGridTop(Vector2 gridPosition) {
        bool result = true;
        int column = (int)gridPosition.x;
        for (int r = (int)gridPosition.y + 1; r < gridHeight; r++) {
            if (validSpawns[column, r] != 'x') {
                return false;
            }
        }

        return result;
    }

    /// <summary>
    /// Runs every frame. Bombs and butterflies that have reached the top of their column are
    /// disarmed and collected, then removed after the loop, because removing from balloons inside
    /// its own foreach would throw. Bombs with a countdown below zero are skipped and stay. Any
    /// removal triggers a refill, and with no blockers left the final score sequence starts.
    /// </summary>
    void Update() {
        bool moved = false;
        List<Balloon> clean = new List<Balloon>();

        foreach (Balloon b in balloons) {
            if (!moved) {
                moved = b.isMoving;
            }

            if (b.type == Balloon.BOMB_TYPE || b.type == Balloon.BUTTERFLY_TYPE) {
                if (IsAtGridTop(b.gridPosition)) {
                    if (b.type == Balloon.BOMB_TYPE) {
                        Bomb bs = b.GetComponent<Bomb>();
                        if (bs.movesRemaining < 0) {
                            continue;
                        }

                        bs.Disarm();
                    }

                    if (b.type == Balloon.BUTTERFLY_TYPE) {
                        Butterfly bs = b.GetComponent<Butterfly>();
                        bs.Disarm();
                    }

                    clean.Add(b);
                }
            }
        }

        int removedCount = 0;
        foreach (Balloon c in clean) {
            balloons.Remove(c);
            removedCount++;
        }

        if (removedCount > 0) {
            Respawn();
            if (!HasBlocker()) {
                scorer.DoFinalScoreSequence();
            }
        }

        if (_checkValidMovesCountDown >= 0) {
            _checkValidMovesCountDown -= Time.deltaTime;
            if (_checkValidMovesCountDown < 0) {
                DetectValidMoves();
            }
        }

        // isMoving is true when any balloon moved this frame or the previous one, so a single
        // still frame between movements does not clear it.
        if (moved || _movedLastFrame) {
            isMoving = true;
        } else {
            isMoving = false;
        }

        _movedLastFrame = moved;
    }

    /// <summary>
    /// Pairs each balloon's grid position with a random key and sorts by key in descending order,
    /// giving a random permutation. Each balloon is then given one of the existing positions, so
    /// the set of occupied cells does not change; refreshed targets make them travel.
    /// </summary>
    void Reshuffle() {
        List<KeyValuePair<float, Vector3>> stock = new List<KeyValuePair<float, Vector3>>();

        foreach (Balloon b in balloons) {
            stock.Add(new KeyValuePair<float, Vector3>(Random.value, b.gridPosition));
        }

        stock.Sort(delegate(KeyValuePair<float, Vector3> x, KeyValuePair<float, Vector3> y) {
            if (x.Key < y.Key) {
                return 1;
            } else if (x.Key > y.Key) {
                return -1;
            }

            return 0;
        });

        for (int i = 0; i < balloons.Count; i++) {
            balloons[i].gridPosition = stock[i].Value;
            balloons[i].targetPosition = balloons[i].TargetFromGrid();
        }
    }

    /// <summary>
    /// Called once by Update after the post-refill countdown; it reshuffles only when no move is
    /// found.
    /// </summary>
    public void DetectValidMoves() {
        if (!DoValidMovesRemain()) {
            Reshuffle();
        } else {
            Debug.Log("There were still valid moves.");
        }
    }

    // do there exist two consecutive balloons that are the same color
    // return false if there are none
    private bool DoValidMovesRemain() {
        // Any rainbow or clear-colored balloon counts as a move at once. Other balloons are placed
        // into a grid by rounded position, ignoring any off the board, and the board has a move if
        // any balloon has a same-colored orthogonal neighbour.
        Balloon[,] balloonGrid = new Balloon[gridWidth, gridHeight];
        Balloon neighbor = null;

        foreach (Balloon b in balloons) {
            if (b.type == Balloon.RAINBOW_TYPE || b.balloonColor == BalloonColors.clear) {
                return true;
            }
            int x = Mathf.RoundToInt(b.gridPosition.x);
            int y = Mathf.RoundToInt(b.gridPosition.y);

            if (x >= 0 && x < gridWidth && y >= 0 && y < gridHeight) {
                balloonGrid[x, y] = b;
            }
        }

        for (int x = 0; x < gridWidth; x++) {
            for (int y = 0; y < gridHeight; y++) {
                if (balloonGrid[x, y] != null) {
                    neighbor = FindSameColorNeighbor(x, y, balloonGrid);
                    if (neighbor != null) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks left, right, below and above in that order, testing each neighbour's index against
    /// the grid before reading it, and returns the first neighbour whose color equals this
    /// balloon's, whatever its type, or null.
    /// </summary>
    private Balloon FindSameColorNeighbor(int x, int y, Balloon[,] balloonGrid) {
        if (x - 1 > 0 && x - 1 < gridWidth && balloonGrid[x - 1, y] != null && balloonGrid[x, y].balloonColor == balloonGrid[x - 1, y].balloonColor) {
            return balloonGrid[x - 1, y];
        }

        if (x + 1 > 0 && x + 1 < gridWidth && balloonGrid[x + 1, y] != null && balloonGrid[x, y].balloonColor == balloonGrid[x + 1, y].balloonColor) {
            return balloonGrid[x + 1, y];
        }

        if (y - 1 > 0 && y - 1 < gridHeight && balloonGrid[x, y - 1] != null && balloonGrid[x, y].balloonColor == balloonGrid[x, y - 1].balloonColor) {
            return balloonGrid[x, y - 1];
        }

        if (y + 1 > 0 && y + 1 < gridHeight && balloonGrid[x, y + 1] != null && balloonGrid[x, y].balloonColor == balloonGrid[x, y + 1].balloonColor) {
            return balloonGrid[x, y + 1];
        }

        return null;
    }

    /// <summary>
    /// Vector2 == in Unity tolerates tiny float differences; only the first matching balloon is
    /// hinted.
    /// </summary>
    public void HintOnBalloon(int x, int y) {
        Vector2 pos = new Vector2(x, y);
        foreach (Balloon b in balloons) {
            if (b.gridPosition == pos) {
                b.Hint();
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same search as DoValidMovesRemain: hints the first rainbow or clear balloon,
    /// otherwise the first same-colored pair in column-major order; when nothing matches, no hint
    /// is shown.
    /// </summary>
    public void DoHint() {
        Balloon[,] balloonGrid = new Balloon[gridWidth, gridHeight];

        foreach (Balloon balloon in balloons) {
            if (balloon.type == Balloon.RAINBOW_TYPE || balloon.balloonColor == BalloonColors.clear) {
                balloon.Hint();
                return;
            }

            int x = Mathf.RoundToInt(balloon.gridPosition.x);
            int y = Mathf.RoundToInt(balloon.gridPosition.y);

            if (x >= 0 && x < gridWidth && y >= 0 && y < gridHeight) {
                balloonGrid[x, y] = balloon;
            }
        }

        for (int x = 0; x < gridWidth; x++) {
            for (int y = 0; y < gridHeight; y++) {
                if (balloonGrid[x, y] != null) {
                    Balloon result = FindSameColorNeighbor(x, y, balloonGrid);
                    if (result != null) {
                        result.Hint();
                        balloonGrid[x, y].Hint();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The numeric order is the ranking CheckSpecialChain uses, so a later entry beats an earlier
    /// one when both are found in a single pop.
    /// </summary>
    private enum SpecialChainType {
        NONE,                   //  -
        STAR_STAR,              //  1 - Random Star Explosion
        MOON_STAR,              //  2 - Central Moon Star explosion
        MOON_MOON,              //  3 - Giant Moon Explosion
        RAINBOW_STAR,           //  4 - Multiple Color Star Burst
        RAINBOW_MOON,           //  5 - Multiple Color Moon Burst
        RAINBOW_RAINBOW,        //  6 - Multiple Color Single Color Moon Burst
        STAR_STAR_STAR,         //  7
        MOON_STAR_STAR,         //  8 - Giant Moon Star Explosion
        MOON_MOON_STAR,         //  9 - Double Moon Star Explosion
        MOON_MOON_MOON,         // 10 - Two Giant Moon Explosions
        RAINBOW_STAR_STAR,      // 11
        RAINBOW_MOON_STAR,      // 12 - Super Pop
        RAINBOW_MOON_MOON,      // 13 - Giant Moon Burst
        RAINBOW_RAINBOW_STAR,   // 14 - All One Color Star Burst
        RAINBOW_RAINBOW_MOON,   // 15 - Multiple Color Two Step Moon Burst
        RAINBOW_RAINBOW_RAINBOW // 16 - All One Color Burst, pops all balloons
    }
}
