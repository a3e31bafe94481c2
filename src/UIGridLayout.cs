using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays its items out in cells of a Width by Height grid. Clear forgets the items and leaves them where they are.
/// </summary>
public class UIGridLayout : MonoBehaviour
{
    public float Width;
    public float Height;
    readonly List<(GameObject item, int col, int row)> _items = new List<(GameObject, int, int)>();

    public int colCount
    {
        get { return _items.Count == 0 ? 0 : _items.Max(i => i.col) + 1; }
    }

    public void Clear()
    {
        _items.Clear();
    }

    /// <summary>
    /// The item goes under the others of column col.
    /// </summary>
    public void AddItemInCol(GameObject item, int col)
    {
        Add(item, col, _items.Count(i => i.col == col));
    }

    /// <summary>
    /// The item goes after the others of row row.
    /// </summary>
    public void AddItemInRow(GameObject item, int row)
    {
        Add(item, _items.Count(i => i.row == row), row);
    }

    void Add(GameObject item, int col, int row)
    {
        item.transform.parent = transform;
        _items.Add((item, col, row));
        UpdateLayout();
    }

    public void UpdateLayout()
    {
        int rows = _items.Count == 0 ? 0 : _items.Max(i => i.row) + 1;
        foreach (var (item, col, row) in _items)
            item.transform.localPosition = new Vector3((col + 0.5f) * Width / colCount - Width / 2, Height / 2 - (row + 0.5f) * Height / rows, 0);
    }
}
