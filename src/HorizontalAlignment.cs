/// <summary>
/// The columns of GUIComponentManager's layout grid.
/// </summary>
public enum HorizontalAlignment
{
    Left = 0,
    Center = 1,
    Right = 2
}
