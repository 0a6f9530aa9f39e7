/// <summary>
/// How code assemblies are handled: None, Reflect or Ilr.
/// </summary>
public enum AssemblyType
{
    None = 0,
    Reflect = 1,
    Ilr = 2,
}
