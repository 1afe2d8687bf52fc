/// <summary>
/// Blend modes for a standard material, numbered zero to three from Opaque to Transparent.
/// </summary>
public enum StandardMaterialBlendMode
{
    Opaque,
    Cutout,
    Fade,
    Transparent
}
