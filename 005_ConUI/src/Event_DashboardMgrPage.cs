/*
 * Callback signature carrying a list of UUID strings and a group name.
 */
using System.Collections.Generic;

namespace ConUI
{
    public delegate void Event_DropGroup(List<string> _UUIDList, string GroupName);
}
