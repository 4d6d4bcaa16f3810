/*
 * Chooses the migrater for a package version when constructed, using the temporary and DB paths
 * read at that moment. StrategyAction then runs it, or does nothing when no migrater matched.
 */
using CommLib;

namespace MigMgr
{
    public class MigrateStrategy
    {
        private Migrater retMig = null;

        public MigrateStrategy(MigrationVersion eVer )
        {
            switch (eVer)
            {
                case MigrationVersion.Ver_1_0:
                    retMig = new MigraterV1(CommDef.MigTmpPath(), CommDef.DBPath());
                    break;

                default:
                    //do nothing 
                    break;
            }
        }

        public void StrategyAction()
        {
            if ( retMig != null )        
                retMig.Migrate();
        }

    }
}
