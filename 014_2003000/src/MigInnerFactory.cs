/*
 * Creates the composer and decomposer used by MigMgr and returns them only as their interfaces.
 */
namespace MigMgr
{
    public class MigInnerFactory
    {
        public static IMigComposer GetMigComposer(string strTargetPath)
        {
            IMigComposer ret = new MigComposer(strTargetPath);
            return ret;
        }

        public static IMigDeComposer GetMigDeComposer(string strTargetPath)
        {
            IMigDeComposer ret = new MigDeComposer(strTargetPath);
            return ret;
        }
    }
}
