/*
 * Decides whether an agent qualifies for a software deployment by looking up its system-info
 * record by UUID. One check compares the Windows version bucket and CPU platform against the
 * allowed flags; the other looks for a model substring. Both methods return false when the list is
 * null or holds no record for the agent. The first record whose UUID matches decides the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WcfConsoleService
{
    /// <summary>
    /// Stateless, with static checks only; the public constructor does nothing.
    /// </summary>
    class SoftwareDeploymentFilter
    {

        public SoftwareDeploymentFilter()
        {
        }
        /// <summary>
        /// return true if qualified OS 版本  if X   , False if NG 
        /// </summary>
        /// <param name="List"></param>
        /// <param name="agent"></param>
        public static bool FilterAgentOSVersionAndPlatform(List<AssMgr.AssSystemInfo> List, dBAccess.AgentInfo agent, bool _SupportWin7, bool _SupportWin8, bool _SupportWin8_1andLatter, bool _SupportX86, bool _SupportX64)
        {
            // Checking stops at the first matching UUID, and every later record is ignored.
            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (agent.UUID == List[i].UUID)
                    {
                        bool bIsWin7 = false;
                        bool bIsWin8 = false;
                        bool bIsWin8pointersomething = false;

                        bool Isx86 = false;
                        bool Isx64 = false;


                        // Only a three-part version string is judged, and the second part picks
                        // the bucket. "6.1.7601" counts as Windows 7 and "6.2.9200" as Windows 8.
                        // Any other second part, such as the "0" in "10.0.19045", falls into the
                        // 8.1-and-later bucket.
                        string[] OSVERSION = List[i].OSVersion.Split('.');
                        if (OSVERSION.Length != 3)
                        {
                            return false;
                        }
                        else
                        {

                            if (OSVERSION[1] == "1")
                            {
                                bIsWin7 = true;
                            }
                            else if (OSVERSION[1] == "2")
                            {
                                bIsWin8 = true;
                            }
                            else
                            {
                                //greater than Win8
                                bIsWin8pointersomething = true;
                            }

                        }

                        if (bIsWin7)
                        {
                            if (!_SupportWin7)
                            {
                                return false;
                            }
                        }
                        if (bIsWin8)
                        {
                            if (!_SupportWin8)
                            {
                                return false;
                            }

                        }

                        if (bIsWin8pointersomething)
                        {
                            if (!_SupportWin8_1andLatter)
                            {
                                return false;
                            }

                        }

                        // The match is case-insensitive and both flags can be set. A platform
                        // naming neither "x86" nor "x64" passes regardless of the platform flags.
                        if (List[i].Platform.ToLowerInvariant().Contains("x86"))
                        {
                            Isx86 = true;
                        }
                        if (List[i].Platform.ToLowerInvariant().Contains("x64"))
                        {
                            Isx64 = true;
                        }

                        if (Isx86)
                        {
                            if (!_SupportX86)
                            {
                                return false;
                            }
                        }
                        if (Isx64)
                        {
                            if (!_SupportX64)
                            {
                                return false;
                            }
                        }

                        return true;

                      
                    }
                }

                return false;
            }

            return false;
        }


        /// <summary>
        /// return true if qualified model OK if X   , False if NG 
        /// </summary>
        /// <param name="List"></param>
        /// <param name="agent"></param>
        /// <param name="modelName"></param>
        public static bool FilterAgentModel(List<AssMgr.AssSystemInfo> List, dBAccess.AgentInfo agent, string modelName)
        {
            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (agent.UUID == List[i].UUID)
                    {

                        // A case-insensitive substring match, so "Pro" matches a model such as
                        // "XPro-200". An empty modelName matches any model of a found agent.
                        if ( ! List[i].Model.ToLowerInvariant().Contains(modelName.ToLowerInvariant()))
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }
            return false;
        }
    }
}
