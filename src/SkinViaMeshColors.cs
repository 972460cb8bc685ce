/*
 * Recolors a set of meshes by swapping vertex colors that match one of nineteen input colors for
 * the paired output color. Each frame Update walks every MeshFilter and reads its vertex colors.
 * It builds a new list in which each vertex keeps its own color unless an input color matches it,
 * then writes that list back onto the mesh. The next frame reads those rewritten colors, so a
 * swapped vertex is swapped again if its new color equals another input color.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinViaMeshColors : MonoBehaviour
{

    /// <summary>
    /// Colors to look for in the mesh. Only r, g and b are compared, so the alpha of these fields
    /// plays no part in matching. Input N pairs with output N.
    /// </summary>
    public Color32 _Color1in;
    public Color32 _Color2in;
    public Color32 _Color3in;
    public Color32 _Color4in;
    public Color32 _Color5in;
    public Color32 _Color6in;
    public Color32 _Color7in;
    public Color32 _Color8in;
    public Color32 _Color9in;
    public Color32 _Color10in;
    public Color32 _Color11in;
    public Color32 _Color12in;
    public Color32 _Color13in;
    public Color32 _Color14in;
    public Color32 _Color15in;
    public Color32 _Color16in;
    public Color32 _Color17in;
    public Color32 _Color18in;
    public Color32 _Color19in;
    /// <summary>
    /// Replacement colors, written whole with their alpha, so a matched vertex takes this alpha
    /// instead of keeping its own.
    /// </summary>
    public Color32 _Color1out;
    public Color32 _Color2out;
    public Color32 _Color3out;
    public Color32 _Color4out;
    public Color32 _Color5out;
    public Color32 _Color6out;
    public Color32 _Color7out;
    public Color32 _Color8out;
    public Color32 _Color9out;
    public Color32 _Color10out;
    public Color32 _Color11out;
    public Color32 _Color12out;
    public Color32 _Color13out;
    public Color32 _Color14out;
    public Color32 _Color15out;
    public Color32 _Color16out;
    public Color32 _Color17out;
    public Color32 _Color18out;
    public Color32 _Color19out;
    /// <summary>
    /// Every mesh in this array is rewritten on every frame, and each entry is dereferenced, so
    /// each must hold a MeshFilter.
    /// </summary>
    public MeshFilter[] meshFilters;
    public List<Color32> vertexColorsChunk0 = new List<Color32>();
    public List<Color32> vertexColorsChunk2 = new List<Color32>();
    public List<Color32> vertexColorsChunk3 = new List<Color32>();
    public List<Color32> vertexColorsChunk4 = new List<Color32>();
    public List<Color32> vertexColorsChunk5 = new List<Color32>();
    public List<Color32> vertexColorsChunk6 = new List<Color32>();
    public List<Color32> vertexColorsChunk7 = new List<Color32>();
    public List<Color32> vertexColorsChunk8 = new List<Color32>();
    public List<Color32> vertexColorsChunk9 = new List<Color32>();
    public List<Color32> vertexColorsChunk10 = new List<Color32>();

    /// <summary>
    /// A channel matches when its difference is strictly below this value. Color32 channels are
    /// whole numbers from 0 to 255, so differences are whole too. At 0.03 a channel of 200 matches
    /// only 200, since 201 differs by 1. At 5, channels from 196 to 204 would match 200.
    /// </summary>
    public float _ReplaceColorCutoff = 0.03f;
	
	/// <summary>
	/// The whole swap runs on every frame, not once, so changes to the in and out fields or to the
	/// meshes show on the next frame.
	/// </summary>
	void Update ()
    {
        for (int k = 0; k < meshFilters.Length; k++)
        {
            // Unity's MeshFilter.mesh gives this filter its own copy of a shared mesh on first
            // access, so the recolor stays on this object.
            Mesh mesh = meshFilters[k].mesh;
            // A fresh list per mesh, filled in vertex order so that entry i lines up with vertex
            // i.
            List<Color32> tmpVertexColorsList = new List<Color32>();
            for (int i = 0; i < mesh.colors32.Length; i++)
            {
                // Starts as the vertex's own color and stays so when none of the nineteen tests
                // match.
                Color32 tmpColor = new Color32(mesh.colors32[i].r, mesh.colors32[i].g, mesh.colors32[i].b, mesh.colors32[i].a);
                Color32 color32;
                // Every test below compares against this untouched original, not tmpColor, so
                // swaps within one frame never chain. If out 1 equals in 2, a vertex matching in 1
                // ends as out 1.
                color32 = mesh.colors32[i];
                // Each test replaces tmpColor only on a match and otherwise passes it through. The
                // tests run from 1 to 19, so a later match overrides an earlier one. With in 3 and
                // in 7 both red, a red vertex ends as out 7.
                tmpColor =
                    (Mathf.Abs(color32.r - _Color1in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color1in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color1in.b) < _ReplaceColorCutoff)
                        ? _Color1out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color2in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color2in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color2in.b) < _ReplaceColorCutoff)
                        ? _Color2out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color3in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color3in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color3in.b) < _ReplaceColorCutoff)
                        ? _Color3out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color4in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color4in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color4in.b) < _ReplaceColorCutoff)
                        ? _Color4out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color5in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color5in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color5in.b) < _ReplaceColorCutoff)
                        ? _Color5out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color6in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color6in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color6in.b) < _ReplaceColorCutoff)
                        ? _Color6out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color7in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color7in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color7in.b) < _ReplaceColorCutoff)
                        ? _Color7out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color8in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color8in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color8in.b) < _ReplaceColorCutoff)
                        ? _Color8out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color9in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color9in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color9in.b) < _ReplaceColorCutoff)
                        ? _Color9out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color10in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color10in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color10in.b) < _ReplaceColorCutoff)
                        ? _Color10out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color11in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color11in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color11in.b) < _ReplaceColorCutoff)
                        ? _Color11out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color12in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color12in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color12in.b) < _ReplaceColorCutoff)
                        ? _Color12out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color13in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color13in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color13in.b) < _ReplaceColorCutoff)
                        ? _Color13out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color14in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color14in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color14in.b) < _ReplaceColorCutoff)
                        ? _Color14out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color15in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color15in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color15in.b) < _ReplaceColorCutoff)
                        ? _Color15out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color16in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color16in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color16in.b) < _ReplaceColorCutoff)
                        ? _Color16out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color17in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color17in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color17in.b) < _ReplaceColorCutoff)
                        ? _Color17out
                        : tmpColor;
                tmpColor =
                    (Mathf.Abs(color32.r - _Color18in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color18in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color18in.b) < _ReplaceColorCutoff)
                        ? _Color18out
                        : tmpColor;
                // Pair 19 is tested last, so its match overrides all others. A pair left at the
                // default Color32 of all zeros still takes part: it matches pure black vertices
                // and turns them black with alpha 0.
                tmpColor =
                    (Mathf.Abs(color32.r - _Color19in.r) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.g - _Color19in.g) < _ReplaceColorCutoff
                    && Mathf.Abs(color32.b - _Color19in.b) < _ReplaceColorCutoff)
                        ? _Color19out
                        : tmpColor;
                // Added in the order the vertices were read.
                tmpVertexColorsList.Add(tmpColor);
            }
            // Writes the list back to the mesh, with one entry per color read.
            meshFilters[k].mesh.SetColors(tmpVertexColorsList);
        }
	}
}
