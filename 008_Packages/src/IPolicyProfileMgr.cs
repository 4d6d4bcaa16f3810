/*
 * Declares storage of policy profiles under names: create, edit (possibly renaming), query,
 * delete, and list the names. The create, edit and delete methods report success as a bool.
 */
using System.Collections.Generic;

namespace SysPfMgr
{
    public interface IPolicyProfileMgr
    {
        bool NewProfile(string name, PolicyProfile profile);
        /// <summary>
        /// Takes the old and new names apart, so a single call can both rename and replace the
        /// profile content.
        /// </summary>
        bool EditProfile(string oldProfileName, string newProfilename, PolicyProfile profile);
        PolicyProfile QueryProfile(string name);
        PolicyProfile QueryProfile();
        bool DeleteProfile(string name);
        List<string> GetAllProfileName();
    }
}
