/*
 * Stores cube coordinates for a hexagon grid as X and Z, deriving Y as -X - Z so the three always
 * sum to zero. The offset factories pass column and row through unchanged. FromPositionVert and
 * FromPositionHor map a grid-local point back to those indices, for the pointy-top and flat-top
 * layouts respectively.
 */
using UnityEngine;

[System.Serializable]
public struct HexCoordinates
{

    [SerializeField]
    private int x, z;

    public int X
    {
        get
        {
            return x;
        }
    }

    public int Y
    {
        get
        {
            return -X - Z;
        }
    }

    public int Z
    {
        get
        {
            return z;
        }
    }

    public HexCoordinates(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public static HexCoordinates FromVertOffsetCoordinates(int x, int z)
    {
        return new HexCoordinates(x, z);
    }

    public static HexCoordinates FromHorOffsetCoordinates(int x, int z)
    {
        return new HexCoordinates(x, z);
    }

    public override string ToString()
    {
        return "(" + X.ToString() + ", " + Y.ToString() + ", " + Z.ToString() + ")";
    }

    public string ToStringOnSeparateLines()
    {
        return X.ToString() + "\n" + Y.ToString() + "\n" + Z.ToString();
    }

    public static HexCoordinates FromPositionVert(Vector3 pos, float outerRadius, float innerRadius)
    {
        // Measures the point in cell widths along x, then shifts x and y by pos.z over three outer
        // radii. Example: offset cell (0, 1) is centred at (innerRadius, 1.5 × outerRadius), which
        // gives x 0 and y -1, cube (0, -1, 1), and result (0 + 1/2, 1) = (0, 1).
        float x = pos.x / (innerRadius * 2f);
        float y = -x;
        float offset = pos.z / (outerRadius * 3f);
        x -= offset;
        y -= offset;
        int iX = Mathf.RoundToInt(x);
        int iY = Mathf.RoundToInt(y);
        int iZ = Mathf.RoundToInt(-x - y);
        // Rounding each axis separately can break the zero sum, so the axis with the largest
        // rounding error is rebuilt from the other two; iY is left alone because it is not read
        // afterwards.
        if (iX + iY + iZ != 0)
        {
            float dX = Mathf.Abs(x - iX);
            float dY = Mathf.Abs(y - iY);
            float dZ = Mathf.Abs(-x - y - iZ);
            if (dX > dY && dX > dZ)
            {
                iX = -iY - iZ;
            }
            else if (dZ > dY)
            {
                iZ = -iX - iY;
            }
        }
        return new HexCoordinates(iX + iZ / 2, iZ);
    }

    public static HexCoordinates FromPositionHor(Vector3 pos, float outerRadius, float innerRadius)
    {
        float z = pos.z / (innerRadius * 2f);
        float y = -z;
        float offset = pos.x / (outerRadius * 3f);
        z -= offset;
        y -= offset;
        int iX = Mathf.RoundToInt(z);
        int iY = Mathf.RoundToInt(y);
        int iZ = Mathf.RoundToInt(-z - y);
        if (iX + iY + iZ != 0)
        {
            float dX = Mathf.Abs(z - iX);
            float dY = Mathf.Abs(y - iY);
            float dZ = Mathf.Abs(-z - y - iZ);
            if (dX > dY && dX > dZ)
            {
                iX = -iY - iZ;
            }
            else if (dZ > dY)
            {
                iZ = -iX - iY;
            }
        }
        // Same steps with x and z swapped, so the two results also swap places in the constructor.
        return new HexCoordinates(iZ, iX + iZ / 2);
    }
}
