/// <summary>
/// Two facing directions, Left (0) and Right (1).
/// </summary>
public enum Face
{
    Left,
    Right,
}
