/*
 * Reads and writes the SNMP section of a configuration store and returns it as typed settings
 * objects. GetSnmpSettings seeds nine default rows when the section is empty, then resets the
 * isIpFixed row to "false" (updating or inserting it). It rereads the section and parses each
 * named row into an SNMPInfo. GetSNMPInitialData reads only the isPrecheck flag. SetSnmpSettings
 * checks that every incoming field is present, normalizes numbers and flags, and overwrites the
 * stored rows by configId in one UpdateRange call, so the section must already exist.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;


#pragma warning disable 1591

namespace apiCore.DBService
{
    public class SnmpManagement
    {
        /// <summary>
        /// Returns an SNMPInfo on success, the Results object when seeding fails, and null when
        /// authentication fails or anything throws. The method contains no await, so it runs
        /// synchronously.
        /// </summary>
        public async Task<object> GetSnmpSettings(object data)
        {
            // The shared Authentication.isValid flag is checked before any store access, so an
            // unauthenticated call touches nothing.
            if(!Authentication.isValid)
            {
                return null;
            }

            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");

                // Defaults are written only when the section has no rows at all. A partly filled
                // section is not repaired here: a missing key makes Find return null, and reading
                // its value throws into the catch.
                if (configuration.Count() == 0)
                {
                    List<Configuration> snmpConfigList = new List<Configuration>();

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "isEnable",
                        value = "false"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "SNMPPollInterval",
                        value = "30"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "ICMPTimeout",
                        value = "2000"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "SNMPTimeout",
                        value = "3000"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "version",
                        value = "v2c"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "readCommunity",
                        value = "public"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "writeCommunity",
                        value = "private"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "isPrecheck",
                        value = "false"
                    });

                    snmpConfigList.Add(new Configuration()
                    {
                        section = "SNMP",
                        name = "isIpFixed",
                        value = "false"
                    });

                    // All nine defaults go in one InsertRange call. On failure that Results object
                    // is returned in place of settings, so callers cannot assume an SNMPInfo.
                    DB.Utility.Results result = new ConfigurationEntity().InsertRange(snmpConfigList);

                    if(!result.success)
                    {
                        return result;
                    }

                    // The section is reread so the list holds the stored rows, including their
                    // configIds, rather than the unsaved objects built above.
                    configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");
                }
                // isIpFixed is looked up on its own to decide between updating an existing row and
                // inserting a new one. With two or more matches neither branch runs, and the Find
                // below takes the first match.
                List<Configuration> fixedConfiguration = new ConfigurationEntity().GetConfigurationBySectionandName("SNMP", "isIpFixed");

                // Keeping the stored configId makes Update overwrite that row, so every read
                // resets isIpFixed to "false" whatever was saved.
                if (fixedConfiguration.Count() == 1)
                {
                    Configuration tokenConfig = new Configuration();
                    tokenConfig.configId = fixedConfiguration[0].configId;
                    tokenConfig.section = "SNMP";
                    tokenConfig.name = "isIpFixed";
                    tokenConfig.value = "false";
                    bool coreUpdateCofig = new ConfigurationEntity().Update(tokenConfig);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");
                }

                // No row exists, so one is inserted without a configId. The section is then reread
                // so the parse below can find it.
                if ((fixedConfiguration.Count() == 0))
                {
                    Configuration tokenConfig = new Configuration();
                    tokenConfig.section = "SNMP";
                    tokenConfig.name = "isIpFixed";
                    tokenConfig.value = "false";
                    DB.Utility.Results result = new ConfigurationEntity().Insert(tokenConfig);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");
                }
                SNMPInfo snmpInfo = new SNMPInfo();
                // Find returns the first row with that name. Boolean.Parse accepts "true" or
                // "false" in any letter case; other text throws, and the method returns null.
                snmpInfo.isEnable = Boolean.Parse(configuration.Find(x => x.name == "isEnable").value);
                snmpInfo.isIpFixed = Boolean.Parse(configuration.Find(x => x.name == "isIpFixed").value);
                // Convert.ToInt32 turns the stored text "30" into 30. A null value gives 0, and
                // non-numeric text throws into the catch.
                snmpInfo.SNMPPollInterval = Convert.ToInt32(configuration.Find(x => x.name == "SNMPPollInterval").value);
                snmpInfo.ICMPTimeout = Convert.ToInt32(configuration.Find(x => x.name == "ICMPTimeout").value);
                snmpInfo.SNMPTimeout = Convert.ToInt32(configuration.Find(x => x.name == "SNMPTimeout").value);
                snmpInfo.version = configuration.Find(x => x.name == "version").value;
                snmpInfo.readCommunity = configuration.Find(x => x.name == "readCommunity").value;
                snmpInfo.writeCommunity = configuration.Find(x => x.name == "writeCommunity").value;
                snmpInfo.isPrecheck = Boolean.Parse(configuration.Find(x => x.name == "isPrecheck").value);

                return snmpInfo;
            }
            catch
            {
                // Every failure, including a missing row or unparsable value, collapses to null
                // with no detail for the caller.
                return null;
            }
        }

        /// <summary>
        /// Does not seed defaults. On an empty section Find returns null, reading .value throws,
        /// and the result is null.
        /// </summary>
        public async Task<object> GetSNMPInitialData(object data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");

                SNMPInitialData snmpInitialData = new SNMPInitialData();
                snmpInitialData.isPrecheck = Boolean.Parse(configuration.Find(x => x.name == "isPrecheck").value);

                return snmpInitialData;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Returns false when authentication fails, a field is missing, the section is empty or
        /// anything throws. Otherwise it returns whatever UpdateRange returns.
        /// </summary>
        public async Task<object> SetSnmpSettings(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {
                // The fields are read through dynamic binding. Depending on the runtime type of
                // data, a missing member either reads as null here or throws; both end in false.
                if (data.isEnable == null ||
                    data.SNMPPollInterval == null ||
                    data.ICMPTimeout == null ||
                    data.SNMPTimeout == null ||
                    data.version == null ||
                    data.readCommunity == null ||
                    data.writeCommunity == null ||
                    data.isPrecheck == null)
                {
                    return false;
                }

                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("SNMP");

                // Rows are only updated, never created. GetSnmpSettings must have seeded the
                // section first, or every save fails.
                if (configuration.Count() == 0)
                    return false;

                List<Configuration> snmpConfigList = new List<Configuration>();

                // Each row reuses the stored configId so UpdateRange overwrites the existing row;
                // a missing key makes Find return null, and a flag or number that does not convert
                // throws, so the catch returns false and nothing is saved.
                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "isEnable").configId,
                    section = "SNMP",
                    name = "isEnable",
                    value = Convert.ToString(Convert.ToBoolean(data.isEnable))
                });

                // isIpFixed is not taken from the input; it is always stored as "false".
                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "isIpFixed").configId,
                    section = "SNMP",
                    name = "isIpFixed",
                    value = "false"
                }) ;

                // Round-tripping through Convert.ToInt32 stores a normalized integer: the string
                // "30" stays "30", and a double 2.6 becomes "3". Text that is not a number throws,
                // and nothing is saved.
                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "SNMPPollInterval").configId,
                    section = "SNMP",
                    name = "SNMPPollInterval",
                    value = Convert.ToString(Convert.ToInt32(data.SNMPPollInterval))
                });

                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "ICMPTimeout").configId,
                    section = "SNMP",
                    name = "ICMPTimeout",
                    value = Convert.ToString(Convert.ToInt32(data.ICMPTimeout))
                });

                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "SNMPTimeout").configId,
                    section = "SNMP",
                    name = "SNMPTimeout",
                    value = Convert.ToString(Convert.ToInt32(data.SNMPTimeout))
                });

                // version and both community strings are stored as given, without conversion. If
                // the dynamic value is not a string, the runtime conversion to the string property
                // throws, and the method returns false.
                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "version").configId,
                    section = "SNMP",
                    name = "version",
                    value = data.version
                });

                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "readCommunity").configId,
                    section = "SNMP",
                    name = "readCommunity",
                    value = data.readCommunity
                });

                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "writeCommunity").configId,
                    section = "SNMP",
                    name = "writeCommunity",
                    value = data.writeCommunity
                });

                snmpConfigList.Add(new Configuration()
                {
                    configId = configuration.Find(x => x.name == "isPrecheck").configId,
                    section = "SNMP",
                    name = "isPrecheck",
                    value = Convert.ToString(Convert.ToBoolean(data.isPrecheck))
                });


                // All nine rows are written in a single UpdateRange call, and its result is passed
                // straight back to the caller.
                return new ConfigurationEntity().UpdateRange(snmpConfigList);
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// The typed shape built by GetSnmpSettings. Because the class is private and nested,
        /// callers receive it only as object.
        /// </summary>
        private class SNMPInfo
        {
            public bool isEnable { set; get; }
            public bool isIpFixed { set; get; }
            public int SNMPPollInterval { set; get; }
            public int ICMPTimeout { set; get; }
            public int SNMPTimeout { set; get; }
            public string version { set; get; }
            public string readCommunity { set; get; }
            public string writeCommunity { set; get; }
            public bool isPrecheck { set; get; }
        }

        /// <summary>
        /// Carries only the isPrecheck flag, read by GetSNMPInitialData.
        /// </summary>
        private class SNMPInitialData
        {           
            public bool isPrecheck { set; get; }
        }

    }
}
