/*
 * Sets a colour property on a material at start, then draws the camera's rendered image through
 * that material.
 */
using UnityEngine;

/// <summary>
/// シェーダーをセットするスクリプト
/// </summary>
public class ShaderSet : MonoBehaviour
{
    [SerializeField]
    private Material mat;
    [SerializeField]
    private Color color;

    private void Start()
    {
        mat.SetColor("baseColor", color);
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, mat);
    }
}
