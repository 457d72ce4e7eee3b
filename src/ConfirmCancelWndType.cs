/// <summary>
/// Offers confirm only, cancel only or both, valued 0 to 2.
/// </summary>
public enum ConfirmCancelWndType
{
    OnlyConfirm,
    OnlyCancel,
    Both,
}
