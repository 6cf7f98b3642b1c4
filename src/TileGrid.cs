/*
 * Builds two 5 by 5 grids of slots, one for the player and one for enemies, each laid out between
 * an origin and an end marker on the XZ plane with a visible plane per slot. Only the enemy list
 * tracks occupancy. The lookup and random-pick methods write a unit into a slot, RemoveUnit clears
 * it, and the column check reads enemy categories from occupants. InitSequenceShoot drives
 * occupants through timed patterns via their GridActionData. Init must run first, since the slots
 * are created there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileGrid : MonoBehaviour
{
    [SerializeField] GameObject grid;

    [Space(20)]
    [Header("Player Grid")]
    [SerializeField] Transform pOriginTrans;
    [SerializeField] Transform pEndTrans;

    [Space(20)]
    [Header("Enemy Grid")]
    [SerializeField] Transform originTrans;
    [SerializeField] Transform endTrans;

    /// <summary>
    /// GetAvailableCols loops over 5 columns and SequenceDiagonalShoot over coordinate sums 0 to 8,
    /// both matching this 5 by 5 size.
    /// </summary>
    int rows = 5;
    int cols = 5;

    [SerializeField]
    List<GridData> pGridList = new List<GridData>();

    [SerializeField]
    List<GridData> eGridList = new List<GridData>();

    Coroutine m_currentRoutine;
    public void Init()
    {
        pGridList = InitGrid(pOriginTrans, pEndTrans, pGridList);
        eGridList = InitGrid(originTrans, endTrans, eGridList);
    }

    List<GridData> InitGrid(Transform origin, Transform end, List<GridData> gridList)
    {
        Vector2 origPos = new Vector2(origin.transform.position.x, origin.transform.position.z);
        Vector2 endPos = new Vector2(end.transform.position.x, end.transform.position.z);

        // Dividing by cols - 1 puts the first and last slots exactly on the origin and end
        // markers. Example: origin x 0 and end x 8 give spaceWidth 2 and slots at 0, 2, 4, 6 and
        // 8.
        float spaceWidth = (endPos.x - origPos.x) / (cols - 1);
        float spaceHeight = (endPos.y - origPos.y) / (rows - 1);
        float x = origPos.x, y = origPos.y;

        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {

                GameObject tile = Instantiate(grid);
                // The plane sits at height 0.1 while the stored slot position uses height 0. It is
                // placed before parenting, and SetParent keeps its world position by default.
                tile.transform.localPosition = new Vector3(x, 0.1f, y);
                tile.transform.SetParent(this.transform);
                // Coordinates are (j, i): x is the inner index, which moves world z, and y is the
                // outer index, which moves world x. Slots are appended in outer-index order, so
                // (j, i) lands at list index i * 5 + j. For example, (1, 2) is index 11.
                gridList.Add(new GridData(new Vector3(x, 0f, y), null, new Vector2(j, i), tile));
                y += spaceHeight;
                tile.name = "Plane_" + j + "_" + i;
            }
            y = origPos.y;
            x += spaceWidth;
        }

        return gridList;
    }

    public Vector3 GetTileGridPos(Vector2 coordinate)
    {
        // An unmatched coordinate leaves GetGridIndex at 0, so the position of the first enemy
        // slot is returned.
        int index = GetGridIndex(coordinate);
        return eGridList[index].pos;
    }

    public Vector3 GetTileGridPos(Vector2 coordinate, TileSide eSide)
    {
        if (eSide == TileSide.Player)
            return GetTileGridPos(coordinate);

        int index = GetGridIndex(coordinate, eSide);
        return pGridList[index].pos;
    }

    public Vector3 GetTileGridPos(GameObject unit, Vector2 coordinate)
    {
        int index = GetGridIndex(coordinate);
        // Claims the slot without checking it, replacing any unit already stored there.
        eGridList[index].unit = unit;
        return eGridList[index].pos;
    }

    public GameObject GetTileUnit(Vector2 coordinate)
    {
        int index = GetGridIndex(coordinate);
        return eGridList[index].unit;
    }

    /// <summary>
    /// Takes a raw list index, i * 5 + j by the layout above, and also overwrites any occupant.
    /// </summary>
    public Vector3 GetTileGridPos(GameObject unit, int index)
    {
        eGridList[index].unit = unit;
        return eGridList[index].pos;
    }

    public Vector3 RandomTileGrid(GameObject unit)
    {
        GridData gridPos;
        // The search is capped at 25 independent rolls, which can repeat slots. If the 25th roll
        // still lands on an occupied slot, the loop breaks and that slot is claimed anyway,
        // replacing its unit.
        int maxConRoll = 25;
        int randomRoll = 0;
        do {
            randomRoll = Random.Range(0, eGridList.Count);
            gridPos = eGridList[randomRoll];
            maxConRoll--;

            if (maxConRoll <= 0)
                break;

        } while (gridPos.unit != null);

        eGridList[randomRoll].unit = unit;
        return gridPos.pos;
    }

    /// <summary>
    /// Rolls until it finds a free enemy slot; while every slot is occupied it returns the first
    /// rolled one.
    /// </summary>
    public Vector3 RandomTileGrid()
    {
        GridData gridPos;
        int randomRoll = 0;
        do
        {
            // Unlike the overload above, this one never writes a unit, so the chosen slot stays
            // free.
            randomRoll = Random.Range(0, eGridList.Count);
            gridPos = eGridList[randomRoll];

        } while (gridPos.unit != null && eGridList.Exists(item => item.unit == null));

        return gridPos.pos;
    }

    /// <summary>
    /// Enemy side defers to the enemy-list overload, as RemoveUnit frees it; the player side picks
    /// any player slot and claims nothing.
    /// </summary>
    public Vector3 RandomTileGrid(GameObject unit, TileSide side)
    {
        int randomRoll = 0;
        if (side == TileSide.Enemy)
            return RandomTileGrid(unit);

        randomRoll = Random.Range(0, pGridList.Count);

        GridData gridPos = pGridList[randomRoll];
        return gridPos.pos;
    }

    /// <summary>
    /// Loops until it finds a free slot in an allowed column; with no allowed columns it defers to
    /// the enemy-list overload, any slot.
    /// </summary>
    public Vector3 RandomTileGrid(GameObject unit, bool uniqueUnitCols)
    {
        GridData randomGrid = null;
        bool checkAvailSlot = false;

        int randomRow = 0;
        int randomCol = 0;

        do
        {
        
                // Available columns are recomputed on every pass. The match compares coordinates.x
                // with the chosen column, the same axis GetAvailableCols filters on, and an
                // occupied pick sends the loop round again.
                List<int> availableCols = GetAvailableCols(unit);
            if (availableCols.Count <= 0)
                return RandomTileGrid(unit);
            randomRow = Random.Range(0, rows);
            randomCol = availableCols[Random.Range(0, availableCols.Count)];
            eGridList.ForEach(item => {
                if (item.coordinates == new Vector2(randomCol, randomRow) && item.unit == null)
                {
                    item.unit = unit;
                    randomGrid = item;
                    checkAvailSlot = true;
                }
            });
        } while (!checkAvailSlot);

        return randomGrid.pos;
    }

    /// <summary>
    /// A column is returned once all 5 of its slots count as spawnable (empty, or held by an enemy
    /// of a different category) and one of them is empty.
    /// </summary>
    public List<int> GetAvailableCols(GameObject unit)
    {
        List<int> gridCols = new List<int>();
        int iRow = 0;

        // Within one column the matching slots arrive with coordinates.y 0 to 4, so iRow equals
        // the slot's y and the check comes down to whether the slot is occupied. Empty slots and
        // slots holding another category count, and a same-category occupant does not. Example:
        // one same-category enemy leaves the count at 4, so the column is left out.
        for(int col=0; col<5; col++)
        {
            iRow = 0;
            int spawnableCnt = 0;
            eGridList.ForEach(item => {
                if (item.coordinates.x == col)
                {
                    if (item.coordinates.y == iRow && item.unit != null)
                    {
                        if(item.unit.GetComponent<Enemy>().EnemyStat.enemyCategory != unit.GetComponent<Enemy>().EnemyStat.enemyCategory)
                        {
                            spawnableCnt++;
                        }
                    }
                    else
                        spawnableCnt++;
                    if (spawnableCnt >= 5 && eGridList.Exists(slot => slot.coordinates.x == col && slot.unit == null))
                    {
                        gridCols.Add(col);
                    }
                    iRow++;
                }
            });

        }


        return gridCols;
    }

    public void RemoveUnit(GameObject unit)
    {
        eGridList.ForEach(gridItem =>{
            // Clears every slot holding this unit, not just the first, and resets each plane's
            // material colour to white. If the unit is not found, nothing changes.
            if(gridItem.unit == unit)
            {
                gridItem.plane.GetComponent<MeshRenderer>().material.color = Color.white;
                gridItem.unit = null;
            }
        });
    }
    public void RemoveUnit(GameObject unit, TileSide side)
    {
        // Player slots never hold units, since no method here writes into pGridList, so there is
        // nothing to clear.
        if (side == TileSide.Player)
            return;

        eGridList.ForEach(gridItem =>
        {
            if (gridItem.unit == unit)
            {
                gridItem.plane.GetComponent<MeshRenderer>().material.color = Color.white;
                gridItem.unit = null;
            }
        });
    }

    public void InitSequenceShoot(TilePattern pattern)
    {
        // Stopping the previous routine keeps at most one coroutine pattern running. The Random
        // case fires immediately and leaves the old, stopped handle in m_currentRoutine.
        if (m_currentRoutine != null)
            StopCoroutine(m_currentRoutine);

   switch(pattern)
        {
            case TilePattern.Diagonal:
                m_currentRoutine = StartCoroutine(SequenceDiagonalShoot());
                break;
            case TilePattern.Vertical:
                m_currentRoutine = StartCoroutine(SequenceVerticalShoot());
                break;
            case TilePattern.Horizontal:
                m_currentRoutine = StartCoroutine(SequenceHorizontalShoot());
                break;
            case TilePattern.Random:
                RandomShoot(Random.Range(5, 15));
                break;
            case TilePattern.Move:
                m_currentRoutine = StartCoroutine(Move());
                break;
            case TilePattern.Idle:
                m_currentRoutine = StartCoroutine(IdleAction());
                break;
        }

    }

    IEnumerator IdleAction()
    {
        // Pauses 0.1 seconds only after occupied slots. It sets a GridIdle target only when both
        // that component and a player exist.
        foreach (var grid in eGridList)
        {
            if (grid.unit != null)
            {
                if (grid.unit.GetComponentInChildren<GridIdle>() && Singleton<GameController>.Instance.Player)
                {
                    grid.unit.GetComponentInChildren<GridIdle>().target = Singleton<GameController>.Instance.Player.transform;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    void RandomAction()
    {
        foreach (var grid in eGridList)
        {
            if (grid.unit != null)
            {
                grid.unit.GetComponent<GridActionData>().RandomAction();
            }
        }
    }

    void RandomShoot(int maxCount)
    {
        // Draws are independent and can repeat a slot or land on an empty one, so fewer than
        // maxCount units may shoot.
        for(int i=0; i<maxCount; i++)
        {
            int randX = Random.Range(0, cols);
            int randY = Random.Range(0, rows);
            eGridList.ForEach(item => {
                if (item.coordinates.y == randY && item.coordinates.x == randX && item.unit != null)
                {
                    item.unit.GetComponent<GridActionData>().ForceAction(GridActionType.Shoot);
                }
            });
        }    
    }

    IEnumerator SequenceShoot()
    {
        foreach (var grid in eGridList){
            if (grid.unit != null)
            {
                grid.unit.GetComponent<GridActionData>().ForceAction(GridActionType.Shoot);
            }
            // Waits after every slot, empty or not, so a full pass takes 25 × 0.2 = 5 seconds.
            yield return new WaitForSeconds(0.2f);
            
        }
    }

    IEnumerator Move()
    {
        RandomAction();
        // RandomAction runs at once, and the wait only keeps the routine alive for 5 seconds.
        yield return new WaitForSeconds(5f);
    }

    IEnumerator SequenceHorizontalShoot()
    {
        for(int col=0; col< cols; col++)
        {
            eGridList.ForEach(item => {
                // This groups by coordinates.y, the outer index, with 0.2 seconds between the 5
                // groups.
                if (item.coordinates.y == col && item.unit != null)
                {
                    item.unit.GetComponent<GridActionData>().ForceAction(GridActionType.Shoot);
                }
            });
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator SequenceVerticalShoot()
    {
        for(int row=0; row < rows; row++)
        {
            eGridList.ForEach(item => {
                if (item.coordinates.x == row && item.unit != null)
                {
                    item.unit.GetComponent<GridActionData>().ForceAction(GridActionType.Shoot);
                }
            });
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator SequenceDiagonalShoot()
    {
        // Steps through coordinate sums 0 to 8, the full range of a 5 by 5 grid, 0.5 seconds
        // apart. (0, 0) fires first and (4, 4) last, while (1, 2) and (2, 1) fire together at step
        // 3.
        for (int i = 0; i <= 8; i++)
        {
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    eGridList.ForEach(item => {
                        if (item.coordinates.x + item.coordinates.y == i && item.unit != null)
                        {
                            item.unit.GetComponent<GridActionData>().ForceAction(GridActionType.Shoot);
                        }
                    });
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public int GetGridIndex(Vector2 coordinate)
    {
        int index = 0;
        // Scans the whole list, so the last matching slot wins, and returns 0 when nothing
        // matches.
        eGridList.ForEach(item => { if (item.coordinates == coordinate) { index = eGridList.IndexOf(item); } });
        return index;
    }

    public int GetGridIndex(Vector2 coordinate, TileSide eSide)
    {
        int index = 0;
        if (eSide == TileSide.Player)
        {
            index = GetGridIndex(coordinate);
        }
        else
        {
            pGridList.ForEach(item => { if (item.coordinates == coordinate) { index = pGridList.IndexOf(item); } });
        }
        return index;
    }
}
