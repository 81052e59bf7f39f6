using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The check points of a surface that a tool has to cover, in the surface's local units, on a grid
/// whose cell is gridSize pixels (at 100 pixels a unit, so gridSize.x * 0.01 is a cell's width in
/// local units). Made as an asset or with ScriptableObject.CreateInstance.
/// </summary>
public class ScribbleCheckData : ScriptableObject {

    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize = new Vector2(32, 32);

    private const int MaxCells = 256;

    /// <summary>
    /// Check data with one point in the middle of each gridSize cell of the local area, row by row from
    /// the bottom left. An area smaller than a cell still gets its centre; at most 256 cells a side.
    /// </summary>
    public static ScribbleCheckData CreateGrid(Bounds area, Vector2 gridSize) {
        ScribbleCheckData data = CreateInstance<ScribbleCheckData>();
        data.gridSize = gridSize;
        data.checkPoints = new List<Vector2>();

        float stepX = Mathf.Max(gridSize.x * 0.01f, 0.0001f);
        float stepY = Mathf.Max(gridSize.y * 0.01f, 0.0001f);
        int countX = Mathf.Clamp(Mathf.FloorToInt(area.size.x / stepX), 1, MaxCells);
        int countY = Mathf.Clamp(Mathf.FloorToInt(area.size.y / stepY), 1, MaxCells);
        // The grid is centred in the area, so the margins left at both sides are equal.
        float startX = area.center.x - (countX - 1) * stepX * 0.5f;
        float startY = area.center.y - (countY - 1) * stepY * 0.5f;
        for (int y = 0; y < countY; y++) {
            for (int x = 0; x < countX; x++) {
                data.checkPoints.Add(new Vector2(startX + x * stepX, startY + y * stepY));
            }
        }
        return data;
    }
}
