using System.Collections.Generic;

namespace SysSwMgr
{
    /// <summary>
    /// Profiles are addressed by name. The QueryProfile overload with a name returns one profile,
    /// and the overload without one returns the profile for everything held in memory, for XML.
    /// Both return null for not found. EditProfile replaces profileOld with profile. NewProfile
    /// with forDeploy skips the duplicate-name glob handling.
    /// </summary>
    public interface ISoftwaresProfileMgr
    {
        /// <summary>
        /// [for dlg] 创建给定的系统配置。
        /// </summary>
        /// <param name="profile">profile</param>
        /// <param name="forDeploy">用于Deploy逻辑的不进行重名glob处理</param>
        /// <returns>True: 成功. False: 失败</returns>
        bool NewProfile(SoftwareProfile profile, bool forDeploy = false);

        /// <summary>
        /// [置换Profile] 编辑给定名称的系统配置。
        /// </summary>
        /// <param name="profile">profile</param>
        /// <returns>True: 成功. False: 失败</returns>
        bool EditProfile(SoftwareProfile profileOld, SoftwareProfile profile);

        /// <summary>
        /// [查询指定Profile] 查询给定名称的系统配置。
        /// </summary>
        /// <param name="name">profile name</param>
        /// <returns>Profile. NULL means "Not Found"</returns>
        SoftwareProfile QueryProfile(string name);

        /// <summary>
        /// [for XML] 查询整个memory里软件的Profile。
        /// </summary>
        /// <returns>Profile. NULL means "Not Found"</returns>
        SoftwareProfile QueryProfile();

        /// <summary>
        /// [删档] 删除给定名称的系统配置。
        /// </summary>
        /// <param name="name">profile name</param>
        /// <returns>True: 成功. False: 失败</returns>
        bool DeleteProfile(string name);

        /// <summary>
        /// [改档名] 改名
        /// </summary>
        /// <param name="oldName">旧档名</param>
        /// <param name="newName">新档名</param>
        /// <returns>True: 成功. False: 失败</returns>
        bool RenameProfile(string oldName, string newName);

        /// <summary>
        /// [验证存在] 验证给定的配置档名字是否在目前的配置表里面
        /// </summary>
        /// <param name="name">配置档名</param>
        /// <returns>True: 存在. False: 不存在</returns>
        bool IsProfileExist(string name);

        /// <summary>
        /// [for UI] 查询现在已经存在的配置档的名字
        /// </summary>
        /// <returns>所有的配置档名</returns>
        List<string> GetAllProfileName();
    }
}
