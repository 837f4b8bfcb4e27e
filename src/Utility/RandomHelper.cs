public class RandomHelper
{
    public static readonly RandomHelper Instance = new RandomHelper();

    private readonly System.Random m_Random = new System.Random();

    /// <summary>
    /// From min up to max, max left out.
    /// </summary>
    public int Range(int min, int max)
    {
        return max <= min ? min : m_Random.Next(min, max);
    }
}
