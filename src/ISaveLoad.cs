/// <summary>
/// Each method returns whether the operation succeeded.
/// </summary>
public interface ISaveLoad   //interface for people who need to save and load
{
    bool Save();
    bool Load();
}
