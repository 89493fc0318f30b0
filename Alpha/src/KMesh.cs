/*
 * A control drawn by a RectMesh of a given size and colour. The mesh exists only after Load(size,
 * color). The parameterless Load throws, so that overload must run before Unity's Start would call
 * it. Size and Color read and write the mesh directly.
 */
using UnityEngine;
using Alpha;


public class KMesh : KGUI
{
    private RectMesh _mesh = null;
    /// <summary>
    /// Holds an order set before loading, which Load(size, color) applies when it builds the mesh.
    /// </summary>
    private int _sortingOrder;

    public KMesh() { }

    public override int SortingOrder
    {
        get
        {
            return _sortingOrder;
        }
        set
        {
            _sortingOrder = value;
            if (_mesh != null)
                _mesh.SortingOrder = value;
        }
    }

    public override void Load()
    {
        throw new System.NotSupportedException("Loading KMesh without parameters doesn't supported!");
    }

    public void Load(Vector3 size, Color color)
    {
        _mesh = gameObject.AddComponent<RectMesh>();

        _mesh.SortingOrder = _sortingOrder;
        _mesh.Build(size, color);
        base.Load();
    }

    public override Vector3 Size
    {
        get
        {
            return _mesh.Size;
        }
        set
        {
            _mesh.Size = value;
        }
    }

    public override Color Color
    {
        get
        {
            return _mesh.Color;
        }
        set
        {
            _mesh.Color = value;
        }
    }
}
