/*
 * Constructing TaskRemoval is the whole program; its constructor does every removal.
 */
namespace TskRmv
{
    class Program
    {
        static void Main(string[] args)
        {
            TaskRemoval tr = new TaskRemoval();
        }
    }
}
