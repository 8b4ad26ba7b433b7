// Stand-in for the game's server (not rebuilt): a plain console program on 127.0.0.1.
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
