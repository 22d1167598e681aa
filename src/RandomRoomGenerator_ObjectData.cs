/// <summary>
/// One object of a generated room: its name (sprite and object id) and its position in the room,
/// kept as strings as the save stores them.
/// </summary>
public class RandomRoomGenerator_ObjectData
{
	public string name;
	public string x;
	public string y;

	public RandomRoomGenerator_ObjectData(string name, string x, string y)
	{
		this.name = name;
		this.x = x;
		this.y = y;
	}
}
