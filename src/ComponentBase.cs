/// <summary>
/// The game's logic component, a plain class bound to a GameObject.
/// </summary>
public class ComponentBase
{
}
