/// <summary>
/// Three freeze modes: Full, OnlyCamera and None, numbered 0 to 2.
/// </summary>
internal enum FreezeType
{
    Full,
    OnlyCamera,
    None,
}
