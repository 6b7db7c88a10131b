/*
 * Reads and writes a device's SNMP version and read/write community strings, finding the device by
 * IP or MAC address taken from a dynamic request object. Each method first checks the static
 * Authentication.isValid flag, then requires exactly one matching device, then loads that device's
 * DeviceCommunity rows by deviceId. The reads copy the first row into a small private holder, or
 * return null. The write inserts a row when none exists and otherwise updates the first one. Any
 * exception becomes null for reads or false for the write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using apiCore.DB.Models;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace apiCore.DBService
{
    public class DeviceCommunityManagement
    {
        /// <summary>
        /// Returned as the dynamic result, so callers receive just these three settings and no row
        /// or device ids.
        /// </summary>
        private class CommunitySettingsInfo
        {
            public string snmpVer { get; set; }
            public string readCommunity { get; set; }
            public string writeCommunity { get; set; }
        }

        public async System.Threading.Tasks.Task<dynamic> GetDeviceCommunity(dynamic data)
        {
            if (Authentication.isValid == false) return null;
            try
            {
                List<DB.Models.Device> device = new DB.Models.DeviceEntity().GetDeviceByIPAddress(data.IPAddress);
                // Zero matches and several devices sharing the address are both treated as not
                // found.
                if (device.Count() != 1) return null;

                List<DeviceCommunity> dcl = new DeviceCommunityEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));

                // When a device has several community rows, only the first one is reported.
                if (dcl.Count() > 0)
                {
                    CommunitySettingsInfo dc = new CommunitySettingsInfo();
                    dc.snmpVer = dcl.FirstOrDefault().snmpVer;
                    dc.readCommunity = dcl.FirstOrDefault().readCommunity;
                    dc.writeCommunity = dcl.FirstOrDefault().writeCommunity;

                    return dc;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetDeviceCommunity, but the device is matched by MAC address.
        /// </summary>
        public async System.Threading.Tasks.Task<dynamic> GetDeviceCommSettings(dynamic data)
        {
            if (Authentication.isValid == false) return null;
            try
            {
                List<DB.Models.Device> device = new DB.Models.DeviceEntity().GetDeviceByMACAddress(data.MACAddress);
                if (device.Count() != 1) return null;

                List<DeviceCommunity> dcl = new DeviceCommunityEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));

                if (dcl.Count() > 0)
                {
                    CommunitySettingsInfo dc = new CommunitySettingsInfo();
                    dc.snmpVer = dcl.FirstOrDefault().snmpVer;
                    dc.readCommunity = dcl.FirstOrDefault().readCommunity;
                    dc.writeCommunity = dcl.FirstOrDefault().writeCommunity;

                    return dc;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        public async System.Threading.Tasks.Task<dynamic> SetDeviceCommSettings(dynamic data)
        {
            if (Authentication.isValid == false) return false;
            try
            {
                // All four inputs must be present, so a missing field returns false before any
                // database lookup.
                if(data.snmpVer == null || data.readCommunity == null || data.writeCommunity == null || data.MACAddress == null)
                {
                    return false;
                }

                List<DB.Models.Device> device = new DB.Models.DeviceEntity().GetDeviceByMACAddress(data.MACAddress);
                if (device.Count() != 1) return false;

                List<DeviceCommunity> dcl = new DeviceCommunityEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));

                DeviceCommunity dc = new DeviceCommunity();
                // With no existing row, a new one linked to the device is inserted, and the
                // success flag of the Insert result is returned.
                if (dcl.Count() == 0)
                {
                    dc.snmpVer = data.snmpVer;
                    dc.readCommunity = data.readCommunity;
                    dc.writeCommunity = data.writeCommunity;
                    dc.deviceId = Convert.ToInt64(device.FirstOrDefault().deviceId);

                    return new DeviceCommunityEntity().Insert(dc).success;                    
                }
                else
                {
                    // Carrying over the existing deviceCommunityId makes Update overwrite that
                    // row; if several rows exist, only the first is changed.
                    dc.deviceCommunityId = Convert.ToInt64(dcl.FirstOrDefault().deviceCommunityId);
                    dc.snmpVer = data.snmpVer;
                    dc.readCommunity = data.readCommunity;
                    dc.writeCommunity = data.writeCommunity;
                    dc.deviceId = Convert.ToInt64(device.FirstOrDefault().deviceId);

                    return new DeviceCommunityEntity().Update(dc);                    
                }
            }
            catch
            {
                // Any exception thrown while reading the input, looking up the device or saving
                // ends as false.
                return false;
            }
        }
    }
}
