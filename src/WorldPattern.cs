/*
 * A pattern asset holds a fixed number of obstacle columns of three rows each. OnValidate keeps
 * the column count equal to length while editing, and Symmetric returns a row-mirrored copy; both
 * are read through the two-index grid lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (fileName = "WorldPattern", menuName = "ScriptableObjects/WorldPattern")]
public class WorldPattern : ScriptableObject {

    public int length;

    public ObstacleGrid grid;

    /// <summary>
    /// Unity calls this after inspector edits; e.g. length 5 with 3 columns appends columns 3 and
    /// 4, each holding three None entries.
    /// </summary>
    private void OnValidate() {
        int i = grid.grid.Count;
        if (i != length) {
            if (i > length) { // then the list is too long
                grid.grid.RemoveRange(length, i - length);
            }
            else if (i < length) { // the list is too short
                for (int j = i; j < length; j++) {
                    grid.grid.Add(new column());
                    grid.grid[j].arr = new ObstacleType[] {
                        ObstacleType.None,
                        ObstacleType.None,
                        ObstacleType.None
                    };
                }
            }
        }
    }

    /// <summary>
    /// Writes fresh arrays with rows 0 and 2 swapped, leaving the source untouched: {Container,
    /// None, LowBarrier} becomes {LowBarrier, None, Container}. Needs at least length columns of
    /// three entries.
    /// </summary>
    public ObstacleGrid Symmetric() {
        ObstacleGrid o = new ObstacleGrid();
        o.grid = new List<column>();
        for (int i = 0; i < length; i++) {
            o.grid.Add(new column());
            o.grid[i].arr = new ObstacleType[] {
            grid.grid[i][2],
            grid.grid[i][1],
            grid.grid[i][0]
        };
        }
        return o;
    }

}

[System.Serializable ()]
public class column {
    public ObstacleType[] arr;
    public ObstacleType this[int j] {
        get {return arr[j];}
    }
}

[System.Serializable]
public class ObstacleGrid {
    public List<column> grid;
    public ObstacleType this[int i, int j] {
        get { return grid[i][j]; }
    }
}
