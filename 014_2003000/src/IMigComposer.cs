/*
 * Two contracts: one composes and reports success as a Boolean; the other decomposes, also
 * returning hdrLen and migFileVer as out Bytes.
 */
using System;
using CommLib;
using System.Xml.XPath;

namespace MigMgr
{
    public interface IMigComposer
    {
        Boolean MakeCompose();
    }
}


//  Decompose相關...
namespace MigMgr
{
    public interface IMigDeComposer
    {
        Boolean MakeDecompose(out Byte hdrLen, out Byte migFileVer);
    }
}
