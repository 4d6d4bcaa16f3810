/*
 * Declares hotfix queries that narrow step by step. They list programs and hotfixes, and return
 * records for all hotfixes, one program, or one program and hotfix.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface IHotfixAssMgr
    {
        List<string> GetAllProgram();
        List<string> GetAllHotfixByProgram();
        List<string> GetAllHotfixByProgram(string strProgram);
        List<AssHotfix> Query();
        List<AssHotfix> Query(string strProgram);
        List<AssHotfix> Query(string strProgram, string strHotfix);
    }
}
