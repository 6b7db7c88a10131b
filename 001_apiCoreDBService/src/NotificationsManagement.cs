/*
 * Keeps four notification channel settings (mail, windows, tts and telegram) as separate rows in
 * the globalNotification configuration section. The read method seeds all four rows with "Offline"
 * when the section is empty and returns their values together. The save method changes one row,
 * chosen by data.type. Saving before the first read finds an empty section and returns false. Both
 * methods stop early when Authentication.isValid is false, but the read returns null there and on
 * any exception, while the save returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using apiCore.DB.Models;
using apiCore.DB.Utility;

// 全局通知
namespace apiCore.DBService
{
    public class NotificationsManagement
    {
        /// <summary>
        /// Read result with one string per channel, each filled from the row of the same name.
        /// </summary>
        private class NotificationInfo
        {
            public string mail { get; set; }
            public string windows { get; set; }
            public string tts { get; set; }
            public string telegram { get; set; }
        }
        public async Task<object> GetGlobalNotificationSettings(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            };
            try
            {
                var configuration = new ConfigurationEntity().GetConfigurationBySection("globalNotification");
                // First use: the four rows are built in a loop, each valued Offline, and inserted
                // together in one InsertRange call. The section is then read again so the lookups
                // below see the stored rows. The insert result is not checked.
                if (configuration.Count() == 0)
                {
                    string[] mailName = {"mail", "windows", "tts", "telegram"};

                    List<Configuration> mailConfigList = new List<Configuration>();
                    foreach (string name in mailName)
                    {
                        mailConfigList.Add(new Configuration
                        {
                            section = "globalNotification",
                            name = name,
                            value = "Offline"
                        });
                    }
                    Results result = new ConfigurationEntity().InsertRange(mailConfigList);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("globalNotification");
                }

                NotificationInfo mailInfo = new NotificationInfo();
                // Each channel is looked up by row name, so the returned values do not depend on
                // the order the rows come back in.
                mailInfo.mail = configuration.Find(x => x.name == "mail").value;
                mailInfo.windows = configuration.Find(x => x.name == "windows").value;
                mailInfo.tts = configuration.Find(x => x.name == "tts").value;
                mailInfo.telegram = configuration.Find(x => x.name == "telegram").value;
                return mailInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Updates one channel: data.type picks the row and data.value becomes its new value. For
        /// example, type windows with value Online changes only the windows row and returns the
        /// Update result.
        /// </summary>
        public async Task<object> saveGlobalNotification(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            };
            try
            {
                var configuration = new ConfigurationEntity().GetConfigurationBySection("globalNotification");
                if (configuration.Count() == 0)
                {
                    return false;
                }
                // data.type is dynamic. A value equal to none of the four names, or one that is
                // not a string, falls to default and returns false without touching the store.
                switch (data.type)
                {
                    case "mail":
                        Configuration mailEntity = new Configuration();
                        // The existing row's configId makes the update target that row. The four
                        // cases differ only in the channel name used.
                        mailEntity.configId = configuration.Find(x => x.name == "mail").configId;
                        mailEntity.section = "globalNotification";
                        mailEntity.name = "mail";
                        // Assigning the dynamic data.value to a string property converts at run
                        // time. A non-string value such as a number makes the binder throw, and
                        // the catch returns false.
                        mailEntity.value = data.value;
                        return new ConfigurationEntity().Update(mailEntity);
                    case "windows":
                        Configuration windowsEntity = new Configuration();
                        windowsEntity.configId = configuration.Find(x => x.name == "windows").configId;
                        windowsEntity.section = "globalNotification";
                        windowsEntity.name = "windows";
                        windowsEntity.value = data.value;
                        return new ConfigurationEntity().Update(windowsEntity);
                    case "tts":
                        Configuration ttsEntity = new Configuration();
                        ttsEntity.configId = configuration.Find(x => x.name == "tts").configId;
                        ttsEntity.section = "globalNotification";
                        ttsEntity.name = "tts";
                        ttsEntity.value = data.value;
                        return new ConfigurationEntity().Update(ttsEntity);
                    case "telegram":
                        Configuration telegramEntity = new Configuration();
                        telegramEntity.configId = configuration.Find(x => x.name == "telegram").configId;
                        telegramEntity.section = "globalNotification";
                        telegramEntity.name = "telegram";
                        telegramEntity.value = data.value;
                        return new ConfigurationEntity().Update(telegramEntity);
                    default:
                        return false;
                }
            }
            catch
            {
                // Any exception, including a binder error raised while reading data, yields false
                // rather than null.
                return false;
            };
        }
    }
}
