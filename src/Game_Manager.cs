/// <summary>
/// Holds the level that the hunt plays; one instance for the whole run, kept across scenes.
/// </summary>
public class Game_Manager
{
	public static readonly Game_Manager Instance = new Game_Manager ();
	public int currentLevel = 1;
}
