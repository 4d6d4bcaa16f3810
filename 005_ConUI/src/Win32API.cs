/*
 * Interop types mirroring Win32 token information: impersonation levels, SID attributes, elevation
 * type and flag, and mandatory labels.
 */
using System;
using System.Runtime.InteropServices;

namespace ConUI
{
#pragma warning disable 0219
    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityAnonymous,
        SecurityIdentification,
        SecurityImpersonation,
        SecurityDelegation
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SID_AND_ATTRIBUTES
    {
        public IntPtr Sid;
        public uint Attributes;
    }

    internal enum TOKEN_ELEVATION_TYPE
    {
        /// <summary>
        /// Numbering starts at 1, so Full is 2 and Limited is 3, matching the native values.
        /// </summary>
        TokenElevationTypeDefault = 1,
        TokenElevationTypeFull,
        TokenElevationTypeLimited
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TOKEN_MANDATORY_LABEL
    {
        public SID_AND_ATTRIBUTES Label;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TOKEN_ELEVATION
    {
        /// <summary>
        /// Nonzero when the token is elevated.
        /// </summary>
        public int TokenIsElevated;
    }
#pragma warning restore 0219
}
