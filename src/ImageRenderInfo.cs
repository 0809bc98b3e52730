using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can show and store these fields in the inspector.
/// </summary>
[Serializable]
public struct ImageRenderInfo
{
    public RenderTexture RenderTexture;
    public bool WhiteBackground;
    /// <summary>
    /// For SVG -> PNG conversion white edges.
    /// </summary>
    public bool DeleteWhiteEdges;
    public string EnglishName;
    public string FrenchName;
    public GameObject ObjectToClone;
    public Canvas Container;
}
