/*
 * Declares reading and writing of mail settings, with a separate pair of calls for migration.
 */
namespace dBAccess
{
    public interface IEmailSetting
    {
        int Insert(MailSetting emailSetting);
        void Get(ref MailSetting emailSetting);

        int InsertForMigrate(MailSetting emailSetting);
        void GetForMigrate(ref MailSetting emailSetting);
    }
}
