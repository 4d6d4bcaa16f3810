/*
 * Declares the factory that hands out an IAssMgr without any arguments.
 */
namespace AssMgr
{
    public interface IAssMgrFactory
    {
        IAssMgr CreateAssMgr();
    }
}
