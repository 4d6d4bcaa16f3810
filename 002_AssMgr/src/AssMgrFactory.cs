/*
 * Creates a new AssMgr instance on each call and returns it as IAssMgr.
 */
namespace AssMgr
{
    public class AssMgrFactory : IAssMgrFactory
    {
        public IAssMgr CreateAssMgr()
        {
            IAssMgr AssMgr = new AssMgr();

            return AssMgr;
        }
    }
}
