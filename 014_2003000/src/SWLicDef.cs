/*
 * A software license record with a key, a due date, a quota and a list of owners.
 */
using System;
using System.Collections.Generic;

namespace MigMgr
{
    public class SWLicV1 : ICloneable
    {
        public string Key { get; set; }
        public DateTime DueDate { get; set; }
        public int Quota { get; set; }
        public List<string> listOwner;

        #region ICloneable 成員

        /// <summary>
        /// Copies the owner list into a new list, so the copy's owners can change on their own.
        /// listOwner must be non-null or the List constructor throws.
        /// </summary>
        public object Clone()
        {
            SWLicV1 clone = new SWLicV1()
            {
                Key = this.Key,
                DueDate = this.DueDate,
                Quota = this.Quota,
                listOwner = new List<string>(this.listOwner)
            };

            return clone;
        }

        #endregion
    }
}
