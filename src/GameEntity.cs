/// <summary>
/// Stores a name passed to the constructor in a private field.
/// </summary>
public class GameEntity
{
    private string Name;

    public GameEntity(string _name)
    {
        Name = _name;
    }
}
