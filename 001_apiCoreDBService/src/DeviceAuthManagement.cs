/*
 * Reads and stores a username/password pair for a device found by its MAC address. Both methods
 * first require Authentication.isValid and then need exactly one device to match the MAC address.
 * The getter copies the first stored record for that device into a private two-field object. The
 * setter inserts a new record when the device has none, and otherwise updates the first one.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace apiCore.DBService
{
    public class DeviceAuthManagement
    {

        private class AuthSettingsInfo
        {
            public string username { get; set; }
            public string password { get; set; }
        }
        public async Task<object> GetDeviceAuthSettings(dynamic data)
        {

            if (!Authentication.isValid)
                return null;

            try
            {
                List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);

                // No match and more than one match both return null.
                if (device.Count() != 1)
                    return null;

                var allInfo = new DeviceAuthEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));

                if (allInfo.Count() == 0)
                    return null;

                var asi = new AuthSettingsInfo();

                // If several records exist for the device, only the first one is read.
                asi.username = allInfo.FirstOrDefault().username;
                asi.password = allInfo.FirstOrDefault().password;


                return asi;
            }
            catch
            {
                // Any exception from the lookups becomes a null result instead of propagating.
                return null;
            }
        }

        /// <summary>
        /// Unlike the getter, this has no try/catch, so exceptions from the lookups reach the
        /// caller.
        /// </summary>
        public async Task<object> SetDeviceAuthSettings(dynamic data)
        {

            if (!Authentication.isValid)
                return false;

            //Check to make sure they sent all values
            if (data.username == null || data.password == null || data.MACAddress == null)
                return false;

            List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);

            // No match and more than one match both return false.
            if (device.Count() != 1)
                return false;

            var current = new DeviceAuthEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));

            if (current.Count() == 0)
            { //Insert 

                DeviceAuth da = new DeviceAuth();

                da.username = data.username;
                da.password = data.password;
                da.deviceId = Convert.ToInt64(device.FirstOrDefault().deviceId);

                return new DeviceAuthEntity().Insert(da).success;
            }
            else
            { //Update

                DeviceAuth da = new DeviceAuth();

                // The update keeps the first existing record's deviceAuthId and replaces its
                // username, password and deviceId.
                da.deviceAuthId = Convert.ToInt64(current.FirstOrDefault().deviceAuthId);
                da.username = data.username;
                da.password = data.password;
                da.deviceId = Convert.ToInt64(device.FirstOrDefault().deviceId);

                return new DeviceAuthEntity().Update(da);
            }     

        }

    }
}
