/// <summary>
/// The state one level shares between its scripts. GetInstance creates it on the first call and
/// returns the same one after; DestroyInstance drops it, so the next level starts fresh.
/// </summary>
public class Communicator
{
    private static Communicator instance;
    public int controlSettings;
    public int gameState;
    public float carVelocity;
    public int crashCount;

    public static Communicator GetInstance()
    {
        if (instance == null)
        {
            instance = new Communicator();
        }
        return instance;
    }

    public void DestroyInstance()
    {
        instance = null;
    }
}
