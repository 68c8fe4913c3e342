/*
 * Owns one Mesh shared by the MeshFilter and a MeshCollider, and rebuilds it from scratch for a
 * whole cell array; OnInit must run before Triangulate, since it creates the mesh and the lists.
 * Each cell becomes a six-triangle fan around its centre, with a smaller black fan added when the
 * cell is selected.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class HexMesh : MonoBehaviour
{

    Mesh hexMesh;

    List<Vector3> vertices;
    List<int> triangles;
    List<Color> colors;
    MeshCollider meshCollider;

    public float gap = 0.05f;
    bool inited = false;

    Color selCor = Color.black;
    public void OnInit()
    {
        if (inited) return;
        inited = true;
        GetComponent<MeshFilter>().mesh = hexMesh = new Mesh();
        meshCollider = gameObject.GetComponent<MeshCollider>();
        if (meshCollider == null ) {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        hexMesh.name = "Hex Mesh";
        vertices = new List<Vector3>();
        triangles = new List<int>();
        colors = new List<Color>();
    }

    public void Triangulate(HexCell[] cells, Vector3[] corners)
    {
        // Starting from empty lists makes the mesh reflect exactly the cells passed in.
        hexMesh.Clear();
        vertices.Clear();
        triangles.Clear();
        colors.Clear();
        for (int i = 0; i < cells.Length; i++)
        {
            Triangulate(cells[i], corners);
        }
        hexMesh.vertices = vertices.ToArray();
        hexMesh.triangles = triangles.ToArray();
        hexMesh.colors = colors.ToArray();
        hexMesh.RecalculateNormals();
        // Reassigning the mesh keeps the collider that HexGrid raycasts against in step with the
        // new geometry.
        meshCollider.sharedMesh = hexMesh;
    }

    void AddTriangleColor(Color color)
    {
        colors.Add(color);
        colors.Add(color);
        colors.Add(color);
    }

    void Triangulate(HexCell cell, Vector3[] corners)
    {
        Vector3 center = cell.position;
        // The last triangle reads corners[6], so corners needs seven entries.
        for (int i = 0; i < 6; i++)
        {
            AddTriangle(
                center,
                center + corners[i],
                center + corners[i + 1]
            );
            AddTriangleColor(cell.color);
        }
        if (cell.selected)
        {
             // Corners scaled to 0.8 leave a rim of the cell colour around the black selection
             // fan.
             for (int i = 0; i < 6; i++)
            {
                AddTriangle(
                    center,
                    center + corners[i]*0.8f,
                    center + corners[i + 1]*0.8f
                );
                AddTriangleColor(selCor);
            }
        }

    }

    void AddTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        // Vertices are never shared, so each triangle adds three and carries one flat colour: 18
        // vertices for a plain cell and 36 for a selected one.
        int vertexIndex = vertices.Count;

        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
    }
}
