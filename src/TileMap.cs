/*
 * Runs a 4x4 sliding-tile board whose tiles live in a flat array indexed x + y*cols. MoveTiles
 * slides and merges them in one direction and animates the result as a coroutine, while RandomGen
 * spawns new tiles. Dummy tiles arrive through per-cell Warning countdowns that TryDummyGen
 * advances and reserves, and a dummy pushed past the border dives off the board. Merges feed
 * expBuffer, which is paid to Friends after each move, and Save/Load keep tiles and countdowns in
 * PlayerPrefs under per-cell keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ex = global::System.Linq.Enumerable;
using UnityEngine.EventSystems;
using System;


public class TileMap : InitMonoBehaviour, ISaveLoad
{
    public const int cols = 4;
    public const int rows = 4;
    public const int max = cols * rows;



    [SerializeField][Range(0.1f, 10f)]
    float cellSize;

    /// <summary>
    /// Weights are relative: pickRandomTile divides each running total by the sum, so weights 90
    /// and 10 give a 90% and a 10% chance.
    /// </summary>
    [Serializable]
    struct TileAndWeight
    {
        public Tile tile;
        [Range(0, 100)]
        public int weight;
    }

    [SerializeField]
    TileAndWeight[] randomTilesPrefab;

    [SerializeField]
    DummyTile dummy;

    /// <summary>
    /// Chance per ResvDummy call of starting a new warning countdown.
    /// </summary>
    [SerializeField][Range(0, 1)]
    float dummyPercent;

    /// <summary>
    /// Share of the move time over which diving dummies finish their slide off the board.
    /// </summary>
    [SerializeField][Range(0, 1)]
    float dummyAnimPercent;

    


    /// <summary>
    /// PlayerPrefs keys are these prefixes plus the cell index, so cell 5 uses Tile5 and Dum5.
    /// </summary>
    const string key = "Tile";
    const string dumkey = "Dum";

    /// <summary>
    /// Indexed by power minus one: tilePrefabs[0] is the power-1 tile, and reaching the last
    /// entry's power sets isLastObject.
    /// </summary>
    public Tile[] tilePrefabs;

    Tile[] m = new Tile[max];

    [SerializeField][Range(0f, 1f)]
    float timePerAction;

    [SerializeField]
    int WarnTurn;

    [SerializeField]
    GameObject WarnPrefab;

    [SerializeField][HideInInspector]
    SoundEffect SoundEffect;

    [SerializeField][HideInInspector]
    Friends Friends;

    [SerializeField][HideInInspector]
    TileCounter TileCounter;



    /// <summary>
    /// Countdown shown over a board cell before a dummy lands there; a Turn of zero means no
    /// warning is pending.
    /// </summary>
    public class Warning
    {
        public int Turn;
        public GameObject Object;

        public void Init(GameObject prefab, Vector3 pos)
        {
            Object = SimplePool.Spawn(prefab, pos, prefab.transform.rotation);
            Object.SetActive(false);
        }

        /// <summary>
        /// Ticks the countdown and returns true only on the tick that takes it from one to zero,
        /// hiding the marker; a warning already at zero returns false.
        /// </summary>
        public bool PassTurn()
        {
            if(Turn > 0)
                if(--Turn == 0)
                {
                    Object.SetActive(false);
                    return true;
                }
            return false;
        }

        public void SetTurn(int t)
        {
            this.Turn = t;
            Object.SetActive(t>0);
        }
    }

    /// <summary>
    /// One warning per cell, created once in Awake and reused; ResetMap and Load only change their
    /// Turn.
    /// </summary>
    Warning[] warnings = new Warning[max];

    /// <summary>
    /// Experience collected from merges during one MoveTiles call, reset at its start and paid out
    /// at its end.
    /// </summary>
    int expBuffer;

    public float CellSize
    {
        get
        {
            return cellSize;
        }
    }



    /// <summary>
    /// Per-move work lists: MakeMvAnim fills them, and MoveTiles clears, plays and consumes them.
    /// </summary>
    List<System.Action<float>> MvAnims = new List<System.Action<float>>();
    List<System.Action<float>> DiveMvAnims = new List<System.Action<float>>();
    List<Tile> RmTiles = new List<Tile>();
    List<Tile> UpTiles = new List<Tile>();
    List<DummyTile> DiveTiles = new List<DummyTile>();

    
    void Awake()
    {
        for(var i=0;i<warnings.Length;++i)
        {
            var w = new Warning();
            w.Init(WarnPrefab, GetPos(i));
            warnings[i] = w;
        }
    }
    /// <summary>
    /// Row-major index: (1, 2) becomes 1 + 2*4 = 9, and GetPos(int) reverses it with % and /.
    /// </summary>
    int Mat2Line(int x, int y)
    {
        return x + y*cols;
    }
    Tile this[int x, int y]
    {
        get
        {
            return m[Mat2Line(x,y)];
        }
        set
        {
            m[Mat2Line(x,y)] = value;
        }
    }
    public IEnumerable<Tile> UnitTiles() // this is only for foreach sentence
    {
        foreach (var t in m)
            if (t)
                yield return t;
    }
    /// <summary>
    /// True while fewer than 16 cells hold a tile.
    /// </summary>
    public bool anyEmpty
    {
        get
        {
            return UnitTiles().Count() < max;
        }
    }
    public Vector3 GetPos(int i)
    {
        var x = i%cols;
        var y = i/cols;
        return GetPos(x, y);
    }
    /// <summary>
    /// Centres the grid on the transform: the fixed 2 is half of cols, so with cellSize 1 column 0
    /// sits at -1.5 and column 3 at +1.5.
    /// </summary>
    Vector3 GetPos(int x, int y)
    {
        var offset = new Vector3(.5f, 0, .5f) * cellSize;

        return transform.position + offset + new Vector3((x-2)*cellSize, 0, (y-2)*cellSize);
    }
    bool isInRange(int x, int y) // This function is only used for single point
    {
        return x >= 0 && y >= 0 && x < cols && y < rows;
    }
    bool isOutRange(int x, int y) // This function is only used for single point
    {
        return !isInRange(x, y);
    }
    /// <summary>
    /// Checks only the adjacent cell: an empty neighbour or one that IsSameNumber accepts allows
    /// the move, and leaving the board is allowed only for a DummyTile.
    /// </summary>
    bool CanMoveTile(int x, int y, int xa, int ya)
    {
        var tile = this[x, y];
        if (tile == null)
            return false;
        if (isOutRange(x + xa, y + ya))
            return tile is DummyTile;

        var other = this[x + xa, y + ya];
        if (other == null)
            return true;
        return tile.IsSameNumber(other);
    }
    /// <summary>
    /// Walks cumulative weights: with weights 90 and 10 and a random value of 0.95, the first limit
    /// is 0.9 and fails, the second is 1.0 and returns the second tile.
    /// </summary>
    Tile pickRandomTile()
    {
        var i = 0;
        var weightSum = randomTilesPrefab.Sum(ti => ti.weight);
        var percent = UnityEngine.Random.value;
        foreach (var ti in randomTilesPrefab)
        {
            i += ti.weight;
            var limit = (float)i / weightSum;
            if (percent < limit)
                return ti.tile;
        }
        return null;
    }
    public void RandomGen()
    {
        RandomGen(pickRandomTile().power);
    }
    /// <summary>
    /// Ex.Range(1, rows - 2) yields 1 and 2, so only the four inner cells qualify, and only when
    /// they hold no dummy and have no pending warning.
    /// </summary>
    IEnumerable<Tuple<int, int>> DummyableIndexes
    {
        get
        {
            return
            from index in from x in Ex.Range(1, rows - 2)
                          from y in Ex.Range(1, cols - 2)
                          select new {x, y}
            let isNull = this[index.x, index.y] == null
            let isCommon = !(this[index.x, index.y] is DummyTile)
            where
                (isNull || isCommon)
                && warnings[Mat2Line(index.x, index.y)].Turn == 0
            select new Tuple<int, int>(index.x, index.y);
        }
    }
    /// <summary>
    /// Lands finished countdowns before reserving a new one, so a fresh warning is not ticked in
    /// the same call.
    /// </summary>
    public void TryDummyGen()
    {
        ImpactDummy();
        ResvDummy();
    }
    void ImpactDummy()
    {
        var impacts = Ex.Range(0, warnings.Length).Where(i => warnings[i].PassTurn()).ToArray();
        if(impacts.Length > 0)
            SoundEffect.Play(SoundEffect.Sound.BlockImpact);
        foreach (var i in impacts)
            DummyGen(i);
    }
    /// <summary>
    /// Acts only while the board has an empty cell and the random roll is under dummyPercent; the
    /// chosen cell may still hold an ordinary tile, which DummyGen replaces when the countdown
    /// ends.
    /// </summary>
    void ResvDummy()
    {
        if (anyEmpty && (UnityEngine.Random.value < dummyPercent))
        {
            var target = DummyableIndexes.OrderBy(i => UnityEngine.Random.value).FirstOrDefault();
            if (target != null)
                warnings[Mat2Line(target.Item1, target.Item2)].SetTurn(WarnTurn);
        }
    }

    /// <summary>
    /// Landing on a cell that already holds a dummy starts the FriendGet coroutine for the Fire
    /// friend; any existing tile is despawned before a new dummy is spawned into the cell.
    /// </summary>
    void DummyGen(int i)
    {
        
        if (m[i] is DummyTile)
        {
            var fg = FindObjectOfType<FriendGet>();
            StartCoroutine(fg.Get(FriendType.Fire));
        }
        var _temp = m[i];
        if (_temp == null);
        else
            _temp.Despawn(0.15f);



        m[i] =
            SimplePool.Spawn(dummy, GetPos(i), transform.rotation);
        
        
    }
    /// <summary>
    /// Spawns a tile of the given power on a random empty cell and records it with TileCounter; at
    /// least one cell must be empty.
    /// </summary>
    public void RandomGen(byte power)
    {
        var indexes = new List<int>();        
        for (var i = 0; i < m.Length; ++i)
            if (m[i] == null)
                indexes.Add(i);
        var pidx = (indexes.Random());
        m[pidx] =
            SimplePool.Spawn(tilePrefabs[power - 1], GetPos(pidx), transform.rotation);
        this.TileCounter.Add(power);
    }

    /// <summary>
    /// Clears every tile of the given power; if that empties the board, one random tile is spawned
    /// so play can continue.
    /// </summary>
    public void RandomRemoveAll(byte power)
    {
        var indexes = new List<int>();
        for (var i = 0; i < m.Length; ++i)
            if (m[i]?.power == power)
                indexes.Add(i);
        foreach(var i in indexes)
        {
            SimplePool.Despawn(m[i]);
            m[i] = null;
        }
        if (!UnitTiles().Any())
            RandomGen();
    }
    /// <summary>
    /// Also deletes every saved key, so a later Load finds nothing to restore.
    /// </summary>
    public void ResetMap()
    {
        for (var i = 0; i < m.Length; ++i)
        {
            if (m[i])
                SimplePool.Despawn(m[i]);
            m[i] = null;
            warnings[i].SetTurn(0);

            PlayerPrefs.DeleteKey(key + i);
            PlayerPrefs.DeleteKey(dumkey + i);
        }
        isLastObject = false;
    }

    bool isOnBorder(int x, int y)
    {
        return x == 0 || y == 0 || x == cols - 1 || y == rows - 1;
    }
    /// <summary>
    /// When no cell is empty every tile is non-null, so IsSameNumber is never called on a null
    /// tile; otherwise anyEmpty short-circuits first. A dummy on any border row or column also
    /// counts as a move because it can dive.
    /// </summary>
    public bool isMovesLeft
    {
        get
        {
            return
                anyEmpty
                ||
                (from i in from x in Ex.Range(0, cols)
                          from y in Ex.Range(0, rows)
                          select new {x, y}
                   let thisTile = this[i.x, i.y]
                   let rightTile = (isInRange(i.x + 1, i.y) ? this[i.x + 1, i.y] : null)
                   let downTile = (isInRange(i.x, i.y - 1) ? this[i.x, i.y - 1] : null)
                   select
                   new {thisTile, i.x, i.y, rightTile, downTile}
                   into r
                   select
                   new
                   {
                       r.x,
                       r.y,
                       r.downTile,
                       r.rightTile,
                       r.thisTile,
                       canDive = ((r.thisTile is DummyTile) && (isOnBorder(r.x, r.y)))
                   }
                   into a
                   where
                       a.canDive
                       || (a.thisTile.IsSameNumber(a.rightTile))
                       || (a.thisTile.IsSameNumber(a.downTile))
                   select
                       a
                ).Any()
                ;
        }
        
        
    }
    public bool isGameOver
    {
        get
        {
            return isLastObject || !this.isMovesLeft;
        }
    }

    public bool isLastObject
    {
        get;
        private set;
    }

    /// <summary>
    /// Moves one tile as far as it goes toward (xa, ya), updating the array at once and queueing
    /// animations for MoveTiles. It scans past empty cells to the nearest tile; if CanUpgrade
    /// allows, both are queued for removal and a hidden next-power tile takes the far cell.
    /// Otherwise a border dummy dives, or the tile slides to the last empty cell, diving instead if
    /// it is a dummy and that cell is on the border.
    /// </summary>
    void MakeMvAnim(int x, int y, int xa, int ya)
    {
        var thisTile = this[x, y];
        if (thisTile == null)
            return;
        
        
        var startPos = GetPos(x, y);

        for (int _x = x + xa, _y = y + ya;
            isInRange(_x, _y);
            _x += xa, _y += ya)
        {
            var that = this[_x, _y];
            if (that == null)
                continue;

            if (thisTile.CanUpgrade(that))
            {
                var destination = GetPos(_x, _y);
                // Indexing with that.power gives the next power: merging two power-2 tiles spawns
                // tilePrefabs[2], the power-3 tile.
                var newTile = SimplePool.Spawn(tilePrefabs[that.power], destination, transform.rotation);
                newTile.upgradedThisTurn = true;
                newTile.gameObject.SetActive(false);

                this[x, y] = null;
                this[_x, _y] = newTile;

                // Adds twice the value of the tile it merged into.
                expBuffer += that.value * 2;
                RmTiles.Add(thisTile);
                RmTiles.Add(that);
                UpTiles.Add(newTile);
                MvAnims.Add(
                    percent =>
                    {
                        thisTile.transform.position = Vector3.Lerp(startPos, destination, percent);
                    });

                if (newTile.power == tilePrefabs.Length)
                    isLastObject = true;
                this.TileCounter.Add(newTile.power);
                return;
            }
            break;
        }
        if ((thisTile is DummyTile) && isOutRange(x + xa, y + ya))
        {
            this[x, y] = null;
            DiveTiles.Add(thisTile as DummyTile);
            var destination = thisTile.transform.position + cellSize * new Vector3(xa, 0, ya);
            DiveMvAnims.Add(
                percent =>
                {
                    thisTile.transform.position = Vector3.Lerp(startPos, destination, percent);
                });
            this.TileCounter.Add(thisTile.power);
            return;
        }
        if (isInRange(x+xa, y+ya) && (this[x+xa, y+ya] == null))
        {
            var _x = x+xa;
            var _y = y+ya;
            // Advances to the last empty cell before a tile or the edge.
            for (; isInRange(_x+xa, _y+ya) && (this[_x+xa, _y+ya] == null); _x += xa, _y += ya);

            this[x, y] = null;
            if ((thisTile is DummyTile) && isOutRange(_x+xa, _y+ya))
            {
                DiveTiles.Add(thisTile as DummyTile);
                var destination = GetPos(_x, _y) + (cellSize * new Vector3(xa, 0, ya));
                DiveMvAnims.Add(
                    percent =>
                    {
                        thisTile.transform.position = Vector3.Lerp(startPos, destination, percent);
                    });
                this.TileCounter.Add(thisTile.power);
            }
            else
            {
                this[_x, _y] = thisTile;
                var destination = GetPos(_x, _y);
                MvAnims.Add(
                    percent =>
                    {
                        thisTile.transform.position = Vector3.Lerp(startPos, destination, percent);
                    });
            }
        }
    }

    /// <summary>
    /// The outer loop runs along the axis of movement starting at the destination edge (Right and
    /// Up reverse their ranges), so tiles nearest that edge settle before the tiles behind them
    /// move into their cells.
    /// </summary>
    public IEnumerator MoveTiles(MoveDirection dir)
    {
        var xIndexs = Ex.Range(0, cols);
        var yIndexs = Ex.Range(0, rows);
        var xa = 0;
        var ya = 0;

        expBuffer = 0;

        MvAnims.Clear();
        RmTiles.Clear();
        UpTiles.Clear();
        DiveMvAnims.Clear();
        DiveTiles.Clear();

        isLastObject = false;

        switch(dir)
        {
            case MoveDirection.Left:
                
                xa = -1;
                
                break;
            case MoveDirection.Right:
                xIndexs = xIndexs.Reverse();
                xa = 1;
                
                break;
            case MoveDirection.Up:
                yIndexs = yIndexs.Reverse();
                ya = 1;
                break;
            case MoveDirection.Down:
                ya = -1;
                break;
        }
        if (xa != 0)
        {
            foreach (var x in xIndexs)
                foreach (var y in yIndexs)
                    MakeMvAnim(x, y, xa, ya);
        }
        else if (ya != 0)
        {
            foreach (var y in yIndexs)
                foreach (var x in xIndexs)
                    MakeMvAnim(x, y, xa, ya);
        }


        if(DiveTiles.Any())
            SoundEffect.Play(SoundEffect.Sound.BlockFall);
        var startTime = Time.time;
        var percent = 0f;
        // Phase one plays both lists, with dive animations rescaled by dummyAnimPercent so they
        // finish early; with timePerAction 0.2 and dummyAnimPercent 0.5, dives end at 0.1 s while
        // normal moves are half done.
        while(percent < dummyAnimPercent)
        {
            foreach (var anim in MvAnims)
                anim(percent);
            var dp = percent / dummyAnimPercent;
            foreach (var anim in DiveMvAnims)
                anim(dp);
            yield return null;
            percent = (Time.time - startTime)/ timePerAction;
        }
        foreach (var anim in DiveMvAnims)
            anim(1);
        // Dive is called only after each dive animation has been placed at its end point.
        foreach (var tile in DiveTiles)
            tile.Dive(dir);
        percent = (Time.time - startTime)/ timePerAction;
        while(percent < 1f)
        {
            foreach (var anim in MvAnims)
                anim(percent);
            yield return null;
            percent = (Time.time - startTime)/ timePerAction;
        }
        // The last loop frame used a value under 1, so this snaps every moving tile exactly onto
        // its cell.
        foreach (var anim in MvAnims)
            anim(1);
        Friends.GainExp(expBuffer);
        // Merged originals are despawned and their hidden replacements shown only now, once the
        // slide is done.
        foreach (var tile in RmTiles)
            SimplePool.Despawn(tile);
        foreach(var tile in UpTiles)
            tile.gameObject.SetActive(true);
        if(UpTiles.Any())
            SoundEffect.Play(SoundEffect.Sound.Upgrade);
        // upgradedThisTurn is cleared on every tile left on the board before the next move.
        foreach (var tile in UnitTiles())
            tile.upgradedThisTurn = false;
    }


    /// <summary>
    /// Uses the same direction vectors as MoveTiles and returns true as soon as any cell passes
    /// CanMoveTile.
    /// </summary>
    public bool CanMoveTiles(MoveDirection dir)
    {
        int xa = 0, ya = 0;
        switch (dir)
        {
            case MoveDirection.Left: 
                xa = -1;
                break;
            case MoveDirection.Right:
                xa = 1;
                break;
            case MoveDirection.Up:
                ya = +1;
                break;
            case MoveDirection.Down:
                ya = -1;
                break;
        }
        return
            (from a in from x in Ex.Range(0, cols)
                      from y in Ex.Range(0, rows)
                      select new {x, y}
             where CanMoveTile(a.x, a.y, xa, ya)
             select new {a.x, a.y}
            ).Any();
    }


    /// <summary>
    /// Empty cells have their tile key deleted, while warning turns are written for every cell.
    /// </summary>
    public bool Save()
    {

        for (var i = 0; i < max; ++i)
        {
            if (m[i])
                PlayerPrefs.SetInt(key + i, (int)m[i].power);
            else PlayerPrefs.DeleteKey(key + i);

            PlayerPrefs.SetInt(dumkey + i, warnings[i].Turn);
        }
        return true;
    }

    /// <summary>
    /// A missing Dum key reads as 0, clearing that warning. A stored level of 0 restores the dummy,
    /// and other levels pick tilePrefabs[level - 1]. Returns whether any tile was restored, and
    /// recomputes isLastObject from the top-power tile.
    /// </summary>
    public bool Load()
    {
        for (var i = 0; i < max; ++i)
        {
            if (PlayerPrefs.HasKey(key + i))
            {
                var level = PlayerPrefs.GetInt(key + i);
                Tile t = (level == 0) ? (dummy as Tile) : (tilePrefabs[level - 1]);
                m[i] =
                    SimplePool.Spawn(t, GetPos(i), transform.rotation);
            }
            warnings[i].SetTurn(PlayerPrefs.GetInt(dumkey + i));
        }
        this.isLastObject = UnitTiles().Any(t => t.power == tilePrefabs.Length);
        return UnitTiles().Any();
    }
}
