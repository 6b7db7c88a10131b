/*
 * Reads and writes the mail server settings, which are stored as name/value configuration rows
 * under the "mailServer" section. GetMailSettings seeds nine default rows the first time the
 * section is empty and then maps the rows into a MailInfo object. SetMailSettings looks up each
 * existing row's configId and sends nine rows back through UpdateRange, so it only succeeds once
 * the section has been seeded. Both methods first check the shared Authentication.isValid flag and
 * turn any exception into a failure value: null for reads, false for writes. Neither awaits
 * anything, so each runs synchronously inside its Task.
 */
using apiCore.DB.Utility;
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB;

namespace apiCore.DBService
{
    public class MailManagement
    {
        public async Task<object> GetMailSettings(dynamic data)
        {
            if (!Authentication.isValid) { return null; }
            try
            {
                var ConfigList = new ConfigurationEntity().GetConfigurationBySection("mailServer");
                // An empty section is filled with defaults: isOpen is "false" so the bool.Parse
                // below succeeds, service is "Gmail", and every other name is an empty string.
                if(ConfigList.Count() == 0)
                {
                    var names = new string[] { "isOpen","service","host","port","username","password","to","cc","bcc"};
                    var mailConfigList = new List<Configuration>();
                    foreach (var name in names)
                    {
                        switch (name)
                        {
                            case "isOpen":
                                mailConfigList.Add(new Configuration { section = "mailServer", name = name, value = "false" });
                                break;
                            case "service":
                                mailConfigList.Add(new Configuration { section = "mailServer", name = name, value = "Gmail" });
                                break;
                            default:
                                mailConfigList.Add(new Configuration { section = "mailServer", name = name, value = "" });
                                break;
                        }
                    }
                    var result = new ConfigurationEntity().InsertRange(mailConfigList);
                    // The section is read again after the insert so the rows carry the ids
                    // assigned when they were stored.
                    ConfigList = new ConfigurationEntity().GetConfigurationBySection("mailServer");
                }
                var mail = new MailInfo();
                // Find returns null for a missing name, so a partly populated section makes .value
                // throw and the catch returns null. bool.Parse accepts only "true" or "false",
                // ignoring case and surrounding spaces.
                mail.isOpen = bool.Parse(ConfigList.Find(x => x.name == "isOpen").value);
                mail.service = ConfigList.Find(x => x.name == "service").value;
                mail.host = ConfigList.Find(x => x.name == "host").value;
                mail.port = ConfigList.Find(x => x.name == "port").value;
                mail.username = ConfigList.Find(x => x.name == "username").value;
                mail.password = ConfigList.Find(x => x.name == "password").value;
                mail.to = ConfigList.Find(x => x.name == "to").value;
                mail.cc = ConfigList.Find(x => x.name == "cc").value;
                mail.bcc = ConfigList.Find(x => x.name == "bcc").value;
                return mail;
            }
            catch { return null; }
        }

        public async Task<object> SetMailSettings(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                // isOpen, service, username and password are always required, while host and port
                // are required only when service is "Other". The to, cc and bcc fields may be
                // null, and any null value is written as null.
                if (data.isOpen == null || data.service == null || data.username == null || data.password == null) { return false; }
                if (data.service == "Other" && (data.host == null || data.port == null)) { return false; }
                var ConfigList = new ConfigurationEntity().GetConfigurationBySection("mailServer");
                // Updates need existing configIds, so an unseeded section is rejected rather than
                // inserted.
                if (ConfigList.Count() == 0) { return false; }
                var mailConfigList = new List<Configuration>();
                // Convert.ToBoolean normalises isOpen: for example, the string "true" or the
                // number 1 becomes true and is stored as "True", which bool.Parse in
                // GetMailSettings reads back. An unconvertible value throws, so false is returned.
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "isOpen").configId,section = "mailServer", name = "isOpen", value = Convert.ToString(Convert.ToBoolean(data.isOpen)) });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "service").configId, section = "mailServer", name = "service", value = data.service });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "host").configId, section = "mailServer", name = "host", value = data.host });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "port").configId, section = "mailServer", name = "port", value = data.port });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "username").configId, section = "mailServer", name = "username", value = data.username });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "password").configId, section = "mailServer", name = "password", value = data.password });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "to").configId, section = "mailServer", name = "to", value = data.to });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "cc").configId, section = "mailServer", name = "cc", value = data.cc });
                mailConfigList.Add(new Configuration { configId = ConfigList.Find(x => x.name == "bcc").configId, section = "mailServer", name = "bcc", value = data.bcc });
                // Whatever UpdateRange returns is passed through unchanged as the method's result.
                var result = new ConfigurationEntity().UpdateRange(mailConfigList);
                return result;
            }
            catch { return false; }
        }

        /// <summary>
        /// The result of GetMailSettings has this shape, and callers receive it typed only as
        /// object.
        /// </summary>
        private class MailInfo
        {
            public bool isOpen { get; set; }
            public string service { get; set; }
            public string host { get; set; }
            public string port { get; set; }
            public string username { get; set; }
            public string password { get; set; }
            public string to { get; set; }
            public string cc { get; set; }
            public string bcc { get; set; }
        }
    }
}
