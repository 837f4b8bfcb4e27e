/// <summary>An item (or money, exp) id with a count, as reward lists show them.</summary>
public class IdAndCount
{
    public int Id;
    public long Count;
    public IdAndCount(int id, long count) { Id = id; Count = count; }
}
