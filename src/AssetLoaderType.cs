/// <summary>
/// Selects the asset loader kind, TResources or Bundle, stored as a byte.
/// </summary>
public enum AssetLoaderType : byte
{
    TResources = 0,
    Bundle = 1
}
