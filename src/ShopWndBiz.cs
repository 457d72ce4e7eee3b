/// <summary>
/// Carries one string, mStopCo, set by the constructor for the shop window.
/// </summary>
public class ShopWndBiz : WindowBiz
{
    public string mStopCo;
    public ShopWndBiz(string stopCo)
    {
        mStopCo = stopCo;
    }
}
