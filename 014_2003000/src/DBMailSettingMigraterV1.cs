/*
 * Reads the mail account settings (address, password, SMTP server, port, SSL) from a SQLite source
 * and inserts them into the target store. GetMailSetting fills the shared mailSetting field and
 * MigrateMailSetting writes it, so Action calls them in that order. GetMail performs only the read
 * and returns the field.
 */
using System;
using System.Data.SQLite;

namespace MigMgr
{
	internal class DBMailSettingMigraterV1:DBMailSettingMigrater<MailSettingV1>
	{
		public DBMailSettingMigraterV1(string strSrcPath, string strDBPath) : base(strSrcPath, strDBPath) 
		{
			mailSetting = new MailSettingV1();
		}

		#region 舊刪
		public override void GetMailSetting()
		{
			try
			{
				using (System.Data.SQLite.SQLiteConnection sqlconnection = new System.Data.SQLite.SQLiteConnection(SQLConnectionString))
				{
					sqlconnection.Open();

					System.Data.SQLite.SQLiteCommand sqlcommand = sqlconnection.CreateCommand();
					sqlcommand.CommandText = SQLQueryCommand;
					System.Data.SQLite.SQLiteDataReader reader = sqlcommand.ExecuteReader();
					// Each row replaces mailSetting, so the last row wins. If no rows come back,
					// or an exception is swallowed below, the MailSettingV1 created in the
					// constructor is kept.
					while (reader.Read())
					{
						mailSetting = new MailSettingV1(reader["Address"].ToString(), reader["Password"].ToString(), reader["SMTPServer"].ToString(), reader["Port"].ToString(), reader["SSL"].ToString());
						// Only the password column goes through DBTxtDec; the other four values
						// are stored as read.
						mailSetting.Password = CommLib.CommFunc.DBTxtDec(mailSetting.Password);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		
		public override void MigrateMailSetting()
		{
			dBAccess.IEmailSetting dbMailSettingMgr = dBAccess.BRAVATRAFactory.CreateMailSetting(_strDBPath);
			dbMailSettingMgr.Insert(new dBAccess.MailSetting(mailSetting.Address, mailSetting.Password, mailSetting.SMTPServer, mailSetting.Port, mailSetting.SSL));
		}

		public override void Action()
		{
			this.GetMailSetting();
			this.MigrateMailSetting();
		}

		public override MailSettingV1 GetMail()
		{
			this.GetMailSetting();
			return this.mailSetting;
		}
	}
}
