/// <summary>
/// The rows of GUIComponentManager's layout grid. StackCenter panels stack below the Center one,
/// StackBottom panels above the Bottom one.
/// </summary>
public enum VerticalAlignment
{
    Top = 0,
    Center = 1,
    StackCenter = 2,
    Bottom = 3,
    StackBottom = 4
}
