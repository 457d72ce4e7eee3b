/// <summary>
/// An object kept by GameObjectPool; OnRecycle is called when it goes back into the pool.
/// </summary>
public interface Iretrievable
{
    void OnRecycle();
}
