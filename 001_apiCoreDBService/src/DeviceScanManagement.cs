/*
 * Reads and writes device scan records, which pair a MAC address with an IP address, through async
 * handlers that take a dynamic request and return a plain object. Each handler first checks
 * Authentication.isValid and returns null if it fails. It then works through DeviceScanEntity;
 * SaveIPListByMAC also looks up DeviceEntity to link the scan to a device. Exceptions are caught
 * and turned into null for reads and false for writes, so a null read result can mean no access,
 * an error or no matches. No state is shared, because every call builds its own entity objects.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class DeviceScanManagement
    {
        /// <summary>
        /// Result shape for GetIsFixedIp, so the caller receives an object with a single isIpFixed
        /// flag.
        /// </summary>
        private class IpFixed
        {
            public bool isIpFixed { get; set; }
        }

        public async Task<object> GetIsFixedIp(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                List<Configuration> fixedConfiguration = new ConfigurationEntity().GetConfigurationBySectionandName("SNMP", "isIpFixed");

                var fixConfig = new IpFixed();
                // If there is no SNMP/isIpFixed configuration row, the IP is reported as not fixed
                // instead of raising an error.
                if (fixedConfiguration.Count() == 0)
                {
                    fixConfig.isIpFixed = false;
                }
                else
                {
                    // bool.Parse accepts only true or false text, ignoring case and surrounding
                    // spaces; any other stored value throws, and the catch then returns null
                    // rather than false.
                    fixConfig.isIpFixed = bool.Parse(fixedConfiguration.Find(x => x.name == "isIpFixed").value);
                }
                return fixConfig;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<object> GetAllDeviceScan(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                List<DeviceScan> deviceScans = new DeviceScanEntity().GetAllDevice();
                if (deviceScans.Count > 0)
                {
                    // The query projects every record unchanged, and an empty list gives null
                    // instead of an empty sequence.
                    var query = from x in deviceScans select x;
                    return query;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<object> GetDeviceScanByMAC(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                List<DeviceScan> deviceScans = new DeviceScanEntity().GetDeviceByMACAddress(Convert.ToString(data.MACAddress));
                if (deviceScans.Count > 0)
                {
                    // Returns only the IP address strings, whereas GetIPListByMAC returns the full
                    // records for the same MAC.
                    var query = from x in deviceScans select x.IPAddress;
                    return query;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<object> GetIPListByMAC(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                List<DeviceScan> deviceScans = new DeviceScanEntity().GetDeviceByMACAddress(Convert.ToString(data.MACAddress));
                if (deviceScans.Count > 0)
                {
                    var query = from x in deviceScans select x;
                    return query;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<object> SaveIPListByMAC(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                List<DeviceScan> deviceScans = new DeviceScanEntity().GetDeviceByMACAddress(Convert.ToString(data.MACAddress));
                List<Device> device = new DeviceEntity().GetDeviceByMACAddress(Convert.ToString(data.MACAddress));
                // A scan can only be saved for a MAC that already has a Device; otherwise nothing
                // is written and false is returned.
                if (device.Count > 0)
                {
                    // Only the first scan row for the MAC is rewritten, keeping its scanDeviceId
                    // and MAC. For example, with two rows for one MAC, the second row keeps its
                    // old IP.
                    if (deviceScans.Count > 0)
                    {
                        var query = new DeviceScan()
                        {
                            scanDeviceId = deviceScans[0].scanDeviceId,
                            MACAddress = deviceScans[0].MACAddress,
                            IPAddress = data.IPAddress,
                            deviceId = device[0].deviceId,
                        };
                        // The result is whatever Update returns, so its type may differ from the
                        // false returned on other paths.
                        return new DeviceScanEntity().Update(query);
                    }
                    else
                    {
                        // scanDeviceId is left at its default here, unlike the update branch.
                        var query = new DeviceScan()
                        {
                            MACAddress = data.MACAddress,
                            IPAddress = data.IPAddress,
                            deviceId = device[0].deviceId,
                        };
                        return new DeviceScanEntity().Insert(query);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<object> DeleteIPListByMAC(dynamic data)
        {
            // Validate the Access token value
            if (!Authentication.isValid)
            {
                // A failed access check gives null here, while a missing MAC or an error gives
                // false.
                return null;
            }
            try
            {
                List<DeviceScan> deviceScans = new DeviceScanEntity().GetDeviceByMACAddress(Convert.ToString(data.MACAddress));
                if (deviceScans.Count > 0)
                {
                    // All scan rows found for the MAC are removed in one DeleteRange call.
                    return new DeviceScanEntity().DeleteRange(deviceScans);
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
