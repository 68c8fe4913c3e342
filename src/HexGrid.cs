/*
 * Builds a row-by-column hexagon board: Refresh creates one HexCell per slot, positions it for the
 * pointy-top (vert) or flat-top layout, and has HexMesh draw the whole array. Each slot is matched
 * against grids by a key with x in the low 16 bits and z above. A match can supply a colour, a
 * sprite object and, when inmoveable, a hexagon PolygonCollider2D on colliderObj; the merged
 * composite outline of those polygons is copied into PolyNavObstacle objects under navObj.
 * HandleEditorInput uses cells and selecteds, so Refresh must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// innerRadius is not serialized and gets its value only in HexGrid.Refresh, so the corner methods
/// depend on Refresh having run.
/// </summary>
[System.Serializable]
public class HexGridInfo
{
    public IntReactiveProperty row = new IntReactiveProperty(6);
    public IntReactiveProperty col = new IntReactiveProperty(6);
    public FloatReactiveProperty outerRadius;
    [System.NonSerialized]
    public float innerRadius;
    public bool vert = true;
    public float scale;

    /// <summary>
    /// Returns seven scaled corners, going clockwise as seen from above from the +z corner; the
    /// seventh repeats the first so HexMesh can read corners[i + 1] for i up to 5.
    /// </summary>
    public Vector3[] GetVertCorners()
    {
        return new Vector3[] {
                new Vector3(0f, 0f, outerRadius.Value * scale),
                new Vector3 (innerRadius * scale, 0f, 0.5f * outerRadius.Value * scale),
                new Vector3 (innerRadius * scale, 0f, -0.5f * outerRadius.Value * scale),
                new Vector3 (0f, 0f, -outerRadius.Value * scale),
                new Vector3 (-innerRadius * scale, 0f, -0.5f * outerRadius.Value * scale),
                new Vector3 (-innerRadius * scale, 0f, 0.5f * outerRadius.Value * scale),
                new Vector3 (0f, 0f, outerRadius.Value * scale)
            };
    }

    public Vector3[] GetHorCorners()
    {
        return new Vector3[] {
                new Vector3(outerRadius.Value * scale, 0f, 0f),
                new Vector3 (0.5f * outerRadius.Value * scale, 0f, -innerRadius * scale),
                new Vector3 (-0.5f * outerRadius.Value * scale, 0f, -innerRadius * scale),
                new Vector3 (-outerRadius.Value * scale, 0f, 0f),
                new Vector3 (-0.5f * outerRadius.Value * scale, 0f, innerRadius * scale),
                new Vector3 (0.5f * outerRadius.Value * scale, 0f, innerRadius * scale),
                new Vector3 (outerRadius.Value * scale, 0f, 0f)
            };
    }
}

public class HexCell
{
    public HexCoordinates coordinates;
    public Color color;
    public Vector3 position;

    public bool selected;
}

public class HexGrid : MonoBehaviour
{
    public HexGridInfo gridInfo;
    public Color defaultColor = Color.white;
    public List<HexGridData> grids;
    public HexMesh hexMesh;

    GameObject colliderObj;
    GameObject navObj;

    /// <summary>
    /// Flat array where cell (x, z) sits at z * row + x, the order Refresh fills it and TouchCell
    /// and GetCorners read it.
    /// </summary>
    HexCell[] cells;
    [System.NonSerialized]
    public List<int> selecteds;

    public void Refresh()
    {
        if (colliderObj == null)
        {
            colliderObj = new GameObject("colliderObj");
            colliderObj.AddComponent<CompositeCollider2D>();
            colliderObj.transform.SetParent(transform);
            colliderObj.transform.localPosition = Vector3.zero;
            colliderObj.transform.setRotateX(90);
        }

        if (navObj == null)
        {
            navObj = new GameObject("navObj");
            navObj.transform.SetParent(transform);
            navObj.transform.localPosition = Vector3.zero;
        }

        // Clears polygons left by the previous refresh, because creating each cell below may add
        // one again.
        foreach (var poly in colliderObj.GetComponentsInChildren<PolygonCollider2D>(true))
        {
            DestroyImmediate(poly);
        }

        if (selecteds == null)
        {
            selecteds = new List<int>();
        }
        selecteds.Clear();

        hexMesh.OnInit();
        // √3/2 times outerRadius gives the centre-to-edge distance; outerRadius 1 gives about
        // 0.866. Positions and corners below read it, so it is set first.
        gridInfo.innerRadius = gridInfo.outerRadius.Value * 0.8660254f;

        cells = new HexCell[gridInfo.col.Value * gridInfo.row.Value];

        if (gridInfo.vert)
        {
            for (int z = 0, i = 0; z < gridInfo.col.Value; z++)
            {
                for (int x = 0; x < gridInfo.row.Value; x++)
                {
                    cells[i++] = CreateVertCell(x, z);
                }
            }
        }
        else
        {
            for (int x = 0, i = 0; x < gridInfo.col.Value; x++)
            {
                for (int z = 0; z < gridInfo.row.Value; z++)
                {
                    // Arguments go in as (z, x), so CreateHorCell's x is the inner loop value,
                    // matching the i % row that GetCorners uses.
                    cells[i++] = CreateHorCell(z, x);
                }
            }
        }
        navObj.transform.setRotateX(-transform.localEulerAngles.x);

        // ResetNavObj reads the composite built from polygons added while the cells were just
        // created; GetCorners then rebuilds those same polygons.
        ResetNavObj();
        hexMesh.Triangulate(cells, GetCorners());
    }

    /// <summary>
    /// Destroys each active object under navObj that carries a PolygonCollider2D. It then creates
    /// one PolyNavObstacle object per path of the composite outline, holding that path's points.
    /// colliderObj is active only while the paths are read.
    /// </summary>
    void ResetNavObj()
    {
        colliderObj.SetActive(true);

        foreach (var poly in navObj.GetComponentsInChildren<PolygonCollider2D>())
        {
            DestroyImmediate(poly.gameObject);
        }
        CompositeCollider2D col = colliderObj.GetComponent<CompositeCollider2D>();
        for (int i = 0; i < col.pathCount; i++)
        {
            Vector2[] verts = new Vector2[col.GetPathPointCount(i)];
            col.GetPath(i, verts);
            GameObject obstacle = new GameObject("polyNavObj");
            obstacle.AddComponent<PolygonCollider2D>();
            obstacle.AddComponent<PolyNavObstacle>();
            obstacle.transform.SetParent(navObj.transform);
            obstacle.transform.localPosition = Vector3.zero;
            obstacle.transform.setRotateX(0);
            obstacle.GetComponent<PolygonCollider2D>().points = verts;
        }
        colliderObj.SetActive(false);
    }

    /// <summary>
    /// Besides choosing the corner set, re-runs SetVertCell or SetHorCell on every cell, which
    /// recomputes positions and re-applies sprites and immovable polygons before the corners go to
    /// HexMesh.
    /// </summary>
    private Vector3[] GetCorners()
    {
        // The cells below add their immovable polygons again, so the old ones go first.
        foreach (var poly in colliderObj.GetComponentsInChildren<PolygonCollider2D>(true))
        {
            DestroyImmediate(poly);
        }
        Vector3[] corners = gridInfo.vert ? gridInfo.GetVertCorners() : gridInfo.GetHorCorners();
        if (gridInfo.vert)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                // With row 6, index 14 gives x 2 and z 2.
                SetVertCell(cells[i], i % gridInfo.row.Value, i / gridInfo.row.Value, corners);
            }
        }
        else
        {
            for (int i = 0; i < cells.Length; i++)
            {
                SetHorCell(cells[i], i % gridInfo.row.Value, i / gridInfo.row.Value, corners);
            }
        }
        return corners;
    }

    void SetVertCell(HexCell cell, int x, int z, Vector3[] corners)
    {
        Vector3 position;
        // z * 0.5f - z / 2 is 0 for even z and 0.5 for odd z (for z 3: 1.5 - 1), which shifts odd
        // rows half a cell; rows are 1.5 outer radii apart.
        position.x = (x + z * 0.5f - z / 2) * (gridInfo.innerRadius * 2f);
        position.z = z * (gridInfo.outerRadius.Value * 1.5f);
        position.y = 0;
        cell.position = position;
        AddSpriteForCell(cell, x, z, position, corners);
    }

    void SetHorCell(HexCell cell, int x, int z, Vector3[] corners)
    {
        Vector3 position;
        position.x = x * (gridInfo.outerRadius.Value * 1.5f);
        // Flat-top mirror of SetVertCell: columns are 1.5 outer radii apart along x, and odd
        // columns shift half a cell along z.
        position.z = (z + x * 0.5f - x / 2) * (gridInfo.innerRadius * 2f);
        position.y = 0;
        cell.position = position;
        AddSpriteForCell(cell, x, z, position, corners);
    }

    void AddSpriteForCell(HexCell cell, int x, int z, Vector3 pos, Vector3[] corners)
    {
        // x must stay below 65536 to keep keys distinct; (3, 2) gives 3 | 131072 = 131075.
        int decodeIdx = x | z << 16;
        int index = grids.FindIndex((g) => { return g.coor == decodeIdx; });
        if (index != -1)
        {
            HexGridData data = grids[index];
            // An entry with a sprite gets a SpriteRenderer object at the cell. One without a
            // sprite is destroyed and removed below, so the colour lookup in CreateVertCell and
            // CreateHorCell, which runs after this, no longer finds it.
            if (grids[index].sprite != null)
            {
                if (data.go == null)
                {
                    data.go = new GameObject();
                    data.go.AddComponent<SpriteRenderer>();
                    data.go.transform.SetParent(transform);
                }
                data.go.transform.localPosition = pos;
                data.go.transform.setRotateX(-transform.localEulerAngles.x);

                SpriteRenderer rd = data.go.GetComponent<SpriteRenderer>();
                rd.sprite = data.sprite;
                rd.gameObject.name = string.Format("{0},({1},{2})", rd.sprite.name, x, z);

                if (data.inmoveable)
                {
                    PolygonCollider2D poly = colliderObj.AddComponent<PolygonCollider2D>();
                    // Corners arrive already multiplied by scale. Dividing by slightly less than
                    // scale makes each polygon a hair larger than the unscaled hexagon (about
                    // 1.0001 times at scale 1), so neighbouring polygons overlap in the composite.
                    poly.points = new Vector2[] {
                        new Vector2(corners[0].x / (gridInfo.scale - 0.0001f),corners[0].z / (gridInfo.scale - 0.0001f)),
                        new Vector2(corners[1].x / (gridInfo.scale - 0.0001f),corners[1].z / (gridInfo.scale - 0.0001f)),
                        new Vector2(corners[2].x / (gridInfo.scale - 0.0001f),corners[2].z / (gridInfo.scale - 0.0001f)),
                        new Vector2(corners[3].x / (gridInfo.scale - 0.0001f),corners[3].z / (gridInfo.scale - 0.0001f)),
                        new Vector2(corners[4].x / (gridInfo.scale - 0.0001f),corners[4].z / (gridInfo.scale - 0.0001f)),
                        new Vector2(corners[5].x / (gridInfo.scale - 0.0001f),corners[5].z / (gridInfo.scale - 0.0001f))
                    };
                    // Uses the cell's 3D x and z as the polygon's 2D offset in colliderObj's
                    // plane.
                    poly.offset = new Vector2(pos.x, pos.z);
                    poly.usedByComposite = true;
                }
                else
                {
                    DestroyImmediate(data.go.GetComponent<PolygonCollider2D>());
                }
                grids[index] = data;
            }
            else
            {
                if (data.go != null)
                {
                    DestroyImmediate(data.go);
                }
                grids.RemoveAt(index);
            }
        }
    }

    HexCell CreateVertCell(int x, int z)
    {
        HexCell cell = new HexCell();
        Vector3[] corners = gridInfo.vert ? gridInfo.GetVertCorners() : gridInfo.GetHorCorners();
        SetVertCell(cell, x, z, corners);
        cell.coordinates = HexCoordinates.FromVertOffsetCoordinates(x, z);
        int decodeIdx = x | z << 16;
        int index = grids.FindIndex((grid) => { return grid.coor == decodeIdx; });
        if (index != -1)
        {
            HexGridData gridData = grids[index];
            cell.color = gridData.color;
        }
        else
        {
            cell.color = defaultColor;
        }
        return cell;
    }

    HexCell CreateHorCell(int x, int z)
    {
        HexCell cell = new HexCell();
        Vector3[] corners = gridInfo.vert ? gridInfo.GetVertCorners() : gridInfo.GetHorCorners();
        SetHorCell(cell, x, z, corners);
        cell.coordinates = HexCoordinates.FromHorOffsetCoordinates(x, z);
        cell.color = defaultColor;
        int decodeIdx = x | z << 16;
        int index = grids.FindIndex((grid) => { return grid.coor == decodeIdx; });
        if (index != -1)
        {
            HexGridData gridData = grids[index];
            cell.color = gridData.color;
        }
        else
        {
            cell.color = defaultColor;
        }
        return cell;
    }

    /// <summary>
    /// Returns whether the ray hit any 3D collider, such as the MeshCollider that HexMesh fills;
    /// revert true clears a selection instead of setting it.
    /// </summary>
    public bool HandleEditorInput(Ray inputRay, bool revert)
    {
        RaycastHit hit;
        if (Physics.Raycast(inputRay, out hit))
        {
            TouchCell(hit.point, revert);
            return true;
        }
        return false;
    }

    void TouchCell(Vector3 pos, bool revert = false)
    {
        pos = transform.InverseTransformPoint(pos);
        HexCoordinates coordinate = gridInfo.vert ? HexCoordinates.FromPositionVert(pos, gridInfo.outerRadius.Value, gridInfo.innerRadius) : HexCoordinates.FromPositionHor(pos, gridInfo.outerRadius.Value, gridInfo.innerRadius);
        // Coordinates equal offset indices, so this matches the flat layout; (2, 3) with row 6
        // gives 20.
        int index = coordinate.X + coordinate.Z * gridInfo.row.Value;
        HexCell cell = cells[index];
        int decodeIdx = coordinate.X | coordinate.Z << 16;
        // Keeps each key at most once: selecting an already selected cell, or reverting an
        // unselected one, leaves the list as it is.
        if (!selecteds.Contains(decodeIdx) && !revert)
        {
            selecteds.Add(decodeIdx);
        }
        else if (selecteds.Contains(decodeIdx) && revert)
        {
            selecteds.Remove(decodeIdx);
        }
        cell.selected = !revert;
        // Each touch redraws the whole mesh and, through GetCorners, rebuilds every immovable
        // polygon.
        hexMesh.Triangulate(cells, GetCorners());
    }
}
