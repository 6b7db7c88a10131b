/*
 * Reads and writes six named settings stored as string rows in the "Advanced" section of the
 * configuration store, and hands them to callers as typed values. GetAdvancedSettings seeds the
 * section with default rows the first time it finds it empty, then parses the rows into an
 * AdvancedInfo. SetAdvancedSettings only updates rows that already exist, so a GetAdvancedSettings
 * call must have seeded the section before any save can succeed. Both methods check
 * Authentication.isValid first and turn every caught exception into a null or false result.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class AdvancedManagement
    {
        /// <summary>
        /// Typed snapshot returned by GetAdvancedSettings; the four int properties are parsed from
        /// the string values held in the database.
        /// </summary>
        private class AdvancedInfo
        {
            public string defaultUsername { get; set; }
            public string defaultPassword { get; set; }
            public int offlinePollInterval { get; set; }
            public int offlineTimeout { get; set; }
            public int fwUpdateBatchQuantity { get; set; }
            public int fwUpdateConnTimeout { get; set; }
        }

        /// <summary>
        /// Returns an AdvancedInfo, or null when the caller is not authenticated, seeding fails, or
        /// any stored row is missing or not numeric.
        /// </summary>
        public async Task<object> GetAdvancedSettings(object data)
        {
            // Unauthenticated callers get null, the same result as a failed read, so a caller
            // cannot tell the two apart from the return value.
            if (!Authentication.isValid)
                return null;

            try
            {
                // get saved advanced settings
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("Advanced");

                // if advanced settings has never been saved
                if (configuration.Count() == 0)
                {
                    // Only runs when the section has no rows at all; a section holding some but
                    // not all six names is not reseeded, and the lookups below then fail.
                    List<Configuration> advancedConfigList = new List<Configuration>
                    {
                        new Configuration() { section = "Advanced", name = "defaultUsername", value = "admin" },
                        new Configuration() { section = "Advanced", name = "defaultPassword", value = "default" },
                        new Configuration() { section = "Advanced", name = "offlinePollInterval", value = "20" },
                        new Configuration() { section = "Advanced", name = "offlineTimeout", value = "2000" },
                        new Configuration() { section = "Advanced", name = "fwUpdateBatchQuantity", value = "10" },
                        new Configuration() { section = "Advanced", name = "fwUpdateConnTimeout", value = "2000" }
                    };

                    // create advanced settings with default values in the db
                    var result = new ConfigurationEntity().InsertRange(advancedConfigList);

                    // If the insert is not reported as successful, the method stops here instead
                    // of reading back a section that may still be empty.
                    if (!result.success)
                        return null;

                    // retrieve newly created advanced settings
                    configuration = new ConfigurationEntity().GetConfigurationBySection("Advanced");
                }

                AdvancedInfo advancedInfo = new AdvancedInfo();

                // Find returns null for an absent name, so reading .value throws and the catch
                // turns the whole result into null; one missing row hides all the others.
                advancedInfo.defaultUsername = configuration.Find(x => x.name == "defaultUsername").value;
                advancedInfo.defaultPassword = configuration.Find(x => x.name == "defaultPassword").value;
                // Convert.ToInt32 throws FormatException for a stored value such as "20s", which
                // also ends in a null result.
                advancedInfo.offlinePollInterval = Convert.ToInt32(configuration.Find(x => x.name == "offlinePollInterval").value);
                advancedInfo.offlineTimeout = Convert.ToInt32(configuration.Find(x => x.name == "offlineTimeout").value);
                advancedInfo.fwUpdateBatchQuantity = Convert.ToInt32(configuration.Find(x => x.name == "fwUpdateBatchQuantity").value);
                advancedInfo.fwUpdateConnTimeout = Convert.ToInt32(configuration.Find(x => x.name == "fwUpdateConnTimeout").value);

                return advancedInfo;
            }
            catch
            {
                // Exceptions from the store and from parsing alike end here, so callers only ever
                // see null for any failure.
                return null;
            }
        }

        /// <summary>
        /// Saves all six settings together; returns false when unauthenticated, when any input
        /// field is null, when the section was never seeded, or on any exception, and otherwise
        /// returns whatever UpdateRange reports.
        /// </summary>
        public async Task<object> SetAdvancedSettings(dynamic data)
        {
            if (!Authentication.isValid)
                return false;

            try
            {
                // validate input
                if (data.defaultUsername == null ||
                    data.defaultPassword == null ||
                    data.offlinePollInterval == null ||
                    data.offlineTimeout == null ||
                    data.fwUpdateBatchQuantity == null ||
                    data.fwUpdateConnTimeout == null)

                    return false;

                // get saved advanced settings
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("Advanced");
                // With no rows there are no configIds to update, so a save attempted before the
                // first GetAdvancedSettings call fails here.
                if (configuration.Count() == 0) return false;

                // map input data to list
                var advancedConfigList = new List<Configuration>
                {
                    new Configuration
                    {
                        // Each row reuses the stored configId so UpdateRange changes the existing
                        // rows; a missing name or a non-numeric number throws and the catch
                        // returns false.
                        configId = configuration.Find(x => x.name == "defaultUsername").configId, section = "Advanced", name="defaultUsername",
                        value = data.defaultUsername
                    },
                    new Configuration
                    {
                        configId = configuration.Find(x => x.name == "defaultPassword").configId, section = "Advanced", name="defaultPassword",
                        value = data.defaultPassword
                    },
                    new Configuration
                    {
                        configId = configuration.Find(x => x.name == "offlinePollInterval").configId, section = "Advanced", name="offlinePollInterval",
                        value = Convert.ToString(Convert.ToInt32(data.offlinePollInterval))
                    },
                    new Configuration
                    {
                        configId = configuration.Find(x => x.name == "offlineTimeout").configId, section = "Advanced", name="offlineTimeout",
                        value = Convert.ToString(Convert.ToInt32(data.offlineTimeout))
                    },
                    new Configuration
                    {
                        configId = configuration.Find(x => x.name == "fwUpdateBatchQuantity").configId, section = "Advanced", name="fwUpdateBatchQuantity",
                        value = Convert.ToString(Convert.ToInt32(data.fwUpdateBatchQuantity))
                    },
                    new Configuration
                    {
                        configId = configuration.Find(x => x.name == "fwUpdateConnTimeout").configId, section = "Advanced", name="fwUpdateConnTimeout",
                        value = Convert.ToString(Convert.ToInt32(data.fwUpdateConnTimeout))
                    },
                };

                // update config list in db
                return new ConfigurationEntity().UpdateRange(advancedConfigList);
            }
            catch (Exception)
            {
                // Also reached when a numeric input cannot be converted to an int; inputs that do
                // convert are written back as plain integer text, so a string input of "0020" is
                // stored as "20".
                return false;
            }
        }
    }
}
