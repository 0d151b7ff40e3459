/*
 * Keeps the material's tiling in step with mesh height by multiplying the starting y tiling of
 * both maps by MeshDeform's height ratio. It also hands the material to ThemeController.
 */
using UnityEngine;

public class MeshTextures : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer renderer;
    [SerializeField]
    private MeshDeform mesh;
    private Material mat;
    private Vector2 startScale;

    private const string tillingMap = "_BumpMap";

    private void Start()
    {
        mesh.EventOnHeightChanged += OnHeightChanged;
        mat = renderer.material;
        startScale = mat.GetTextureScale(tillingMap);

        ThemeController.Instance.Clay = mat;
    }

    private void OnHeightChanged(float scale)
    {
        Vector2 s = new Vector2(startScale.x, startScale.y * scale);
        mat.SetTextureScale(tillingMap, s);
        mat.SetTextureScale("_SpecularTex", s);
    }
}
