/// <summary>
/// The shared generator: without a value delegate it draws from System.Random.
/// </summary>
public partial class TequilaRandom
{
    public TequilaRandom()
    {
        random = new System.Random();
        nextValue = random.Next;
    }
}
