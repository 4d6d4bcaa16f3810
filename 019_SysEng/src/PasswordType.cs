namespace SysEng
{
    /// <summary>
    /// BIOS password: supervisor (ADMIN) or user (USER).
    /// </summary>
    public enum PasswordType
    {
        /// <summary>
        /// Declaration order sets the values: Administrator is 0 and User is 1.
        /// </summary>
        Administrator,
        User,
    }
}
