/// <summary>
/// Three window kinds, Normal, PopUp and Model, valued 0 to 2.
/// </summary>
public enum WindowType
{
    Normal,
    PopUp,
    Model,
}
