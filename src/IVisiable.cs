/// <summary>
/// Visitor hook: Visit takes a visitor of type T, which is contravariant.
/// </summary>
internal interface IVisiable<in T>
{
    void Visit(T visitor);
}
