/// <summary>
/// Holds one integer stat. Add, Sub and Set all go through the private Val setter, which sets
/// IsDirty only when the value really changes. Subclasses override these three methods to clamp or
/// convert the value.
/// </summary>
public abstract class Attrib
{
    private int mVal;
    
    protected Attrib()
    {

    }

    /// <summary>
    /// Set to true by any real change of Val. Nothing in this class clears it, so whatever reads it
    /// has to reset it.
    /// </summary>
    public bool IsDirty { get; set; }

    public int Val
    {
        get
        {
            return mVal;
        }
        private set
        {
            if (mVal != value)
            {
                mVal = value;
                IsDirty = true;
            }
        }
    }

    public virtual void Add(int addVal)
    {
        Val += addVal;
    }

    public virtual void Sub(int subVal)
    {
        Val -= subVal;
    }

    public virtual void Set(int val)
    {
        Val = val;
    }
}
