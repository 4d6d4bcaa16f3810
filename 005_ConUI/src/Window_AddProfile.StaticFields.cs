/*
 * Static fields for the add-profile window hold a new policy name, an initialization flag, two
 * password strings and a GUID named for a known folder.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using ConRemotObj;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;



namespace ConUI
{
    /// <summary>
    /// Window_AddProfile.xaml 的交互逻辑
    /// </summary>
    public partial class Window_AddProfile : Window
    {
        public static string NewPolicyName = string.Empty;
        public static bool IsInitialized = false;
        /// <summary>
        /// Because these are static, their values outlive any single window instance and are shared
        /// by all of them.
        /// </summary>
        public static string _SupervisorPwd = string.Empty;
        public static string _UserPwd = string.Empty;


        public static readonly Guid FOLDERID_PicturesLibrary = new Guid("a990ae9f-a03b-4e80-94bc-9912d7504104");

    
   
}
}
