/*
 * Two interfaces of paired setters and getters: one reads and writes a single general enable flag,
 * the other a profile's type, file path, model, command and five platform flags whose names
 * parallel the fields of the software, bios and hotfix classes.
 */
namespace SysSwMgr
{
    public interface IGeneralSoftwareProfileMgr
    {
        void SetGeneralEnable(bool Enable);
        bool GetGeneralEnable();
    }

    public interface ISoftwareProfileMgr
    {
        void SetThisType(string type);
        string GetThisType();
        void SetFilePath(string path);
        string GetFilePath();
        void SetModel(string model);
        string GetModel();
        void SetCommand(string command);
        string GetCommand();
        void SetX64Enable(bool enable);
        bool GetX64Enable();
        void SetX86Enable(bool enable);
        bool GetX86Enable();
        void SetW7Enable(bool enable);
        bool GetW7Enable();
        void SetW8Enable(bool enable);
        bool GetW8Enable();
        void SetW81laterEnable(bool enable);
        bool GetW81laterEnable();
    }
}
