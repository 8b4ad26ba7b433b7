// The start: the shortest host, doing the Unity player's part for the game.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
