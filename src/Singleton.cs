/// <summary>
/// Plain (non-component) singleton: the instance is made with new T() on first use.
/// </summary>
public class Singleton<T> where T : new()
{
    private static T mInstance;

    public static T instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new T();
            }
            return mInstance;
        }
    }
}
