namespace CommLib
{
    /// <summary>
    /// Kind of an item in the console's side panel. The names ListItem_Button switches on are the
    /// members; the callers' other spellings of the same kind are aliases (the value is only compared).
    /// </summary>
    public enum GroupBoxType
    {
        DEFAULT_GROUP = 0,
        CUSTOM_GROUP,
        BUILT_IN_ADMIN,
        BUILT_IN_GROUP,
        ALERTOBJECT,
        MIGRATIONCENTER,
        CERTIFICATE_MGR,

        ALL = DEFAULT_GROUP,
        USER = CUSTOM_GROUP,
        ADMINSETTING = BUILT_IN_ADMIN,
        PREF = BUILT_IN_GROUP,
        NOTIFICATION = ALERTOBJECT,
        DATAMIGRATION = MIGRATIONCENTER,
        CERTIFICATION = CERTIFICATE_MGR,
    }
}
