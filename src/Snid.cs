/*
 * Material calls given these ints skip hashing the property name on each call; inst is a shared
 * instance whose field initialisers do every lookup.
 */
using UnityEngine;

/// <summary>
/// Shader property ids, looked up once.
/// </summary>
public class Snid
{
    public static readonly Snid inst = new Snid();

    public readonly int l2v0 = Shader.PropertyToID("_l2v0");
    public readonly int l2v1 = Shader.PropertyToID("_l2v1");
    public readonly int l2v2 = Shader.PropertyToID("_l2v2");
    public readonly int l2v3 = Shader.PropertyToID("_l2v3");
    public readonly int l2v4 = Shader.PropertyToID("_l2v4");
    public readonly int ColorTint = Shader.PropertyToID("_ColorTint");
    public readonly int Color = Shader.PropertyToID("_Color");
}
