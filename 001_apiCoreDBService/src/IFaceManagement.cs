using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DB.Utility;

using System.Web.Script.Serialization;

namespace apiCore.DBService
{
    public class IFaceManagement
    {
        /// <summary>
        /// Returns the stored interface as an IFaceInfo when it still matches a live adapter;
        /// otherwise it resets the stored entry and returns the default pair. Any exception yields
        /// null.
        /// </summary>
        public async Task<dynamic> GetCurrentNetworkInterface(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("networkInterface");

                // section networkInterface does not exist
                if (configuration.Count() == 0)
                {
                    // After inserting the default row, the section is read again so that
                    // configuration holds a row with a configId, which the reset Update further
                    // down needs.
                    Configuration networkConfig = new Configuration();
                    networkConfig.section = "networkInterface";
                    networkConfig.name = "settings";
                    networkConfig.value = "default;0.0.0.0";

                    Results result = new ConfigurationEntity().Insert(networkConfig);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("networkInterface");
                }

                string[] values = configuration.FirstOrDefault().value.Split(';');
                string ifaceName = values[0];
                string ifaceIP = values[1];

                bool hasIface = false;
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (var ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                string tmpIP = ip.Address.ToString().IndexOf("169.254") == -1 ? ip.Address.ToString() : "0.0.0.0";

                                // A stored "default" never counts as a match here, so it always
                                // takes the else branch and is rewritten with the same default
                                // value.
                                if (ni.Description == ifaceName && tmpIP == ifaceIP && ifaceName != "default")
                                {
                                    hasIface = true;
                                }
                            }
                        }
                    }
                }

                IFaceInfo iface = new IFaceInfo();

                if (hasIface)
                {
                    iface.name = values[0];
                    iface.IPAddress = values[1];
                }
                else
                {
                    Configuration iFaceConfig = new Configuration();
                    // The configId of the "settings" row is reused so that Update rewrites that
                    // row in place.
                    iFaceConfig.configId = Convert.ToInt64(configuration.Find(x => x.name == "settings").configId);
                    iFaceConfig.section = "networkInterface";
                    iFaceConfig.name = "settings";
                    iFaceConfig.value = "default;0.0.0.0";

                    new ConfigurationEntity().Update(iFaceConfig);

                    iface.name = "default";
                    iface.IPAddress = "0.0.0.0";
                }

                return iface;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns JSON for an IFaceList. Index 0 is always the default entry, followed by one
        /// entry per IPv4 address of each wireless or Ethernet adapter. activeIndex marks the entry
        /// that matches the stored selection.
        /// </summary>
        public async Task<dynamic> GetIFace(dynamic data)
        {
            IFaceList metaData = new IFaceList();

            if (!Authentication.isValid)
            {
                return new JavaScriptSerializer().Serialize(metaData);
            }

            List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("networkInterface");
            // Unlike GetCurrentNetworkInterface, this read runs outside the try and does not
            // create a missing section; an empty section reads as the default entry.
            string[] values = (configuration.FirstOrDefault()?.value ?? "default;0.0.0.0").Split(';');
            string ifaceName = values[0];
            string ifaceIP = values[1];

            List<IFaceInfo> niList = new List<IFaceInfo>();
            IFaceInfo ifaceDefault = new IFaceInfo();
            ifaceDefault.name = "default";
            ifaceDefault.IPAddress = "0.0.0.0";
            bool hasIface = false;

            // A stored "default" selects index 0 and counts as found, so the reset below is
            // skipped.
            if (ifaceName == "default")
            {
                metaData.activeIndex = 0;
                hasIface = true;
            }

            // default
            niList.Add(ifaceDefault);

            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (var ip in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                IFaceInfo iface = new IFaceInfo();
                                iface.name = ni.Description;
                                iface.IPAddress = ip.Address.ToString().IndexOf("169.254") == -1 ? ip.Address.ToString() : "0.0.0.0";

                                if (ni.Description == ifaceName && iface.IPAddress == ifaceIP && ifaceName != "default")
                                {
                                    hasIface = true;
                                    // niList.Count is read before the Add, so it equals the index
                                    // this entry is about to take. For example, with the default
                                    // at 0, the first matching address gets activeIndex 1.
                                    metaData.activeIndex = niList.Count;
                                }

                                niList.Add(iface);
                            }
                        }
                    }
                }

                // The stored pair no longer appears among the live addresses, so the selection
                // falls back to the default entry and the stored value is reset.
                if (!hasIface)
                {
                    Configuration iFaceConfig = new Configuration();
                    iFaceConfig.configId = Convert.ToInt64(configuration.Find(x => x.name == "settings").configId);
                    iFaceConfig.section = "networkInterface";
                    iFaceConfig.name = "settings";
                    iFaceConfig.value = "default;0.0.0.0";

                    new ConfigurationEntity().Update(iFaceConfig);

                    metaData.activeIndex = 0;
                }

                metaData.niList = niList;

                return new JavaScriptSerializer().Serialize(metaData);
            }
            catch
            {
                // Serializes whatever metaData holds when the exception occurred, so niList may
                // still be null.
                return new JavaScriptSerializer().Serialize(metaData);
            }
        }

        /// <summary>
        /// Builds the stored value from data.name and data.IPAddress joined by ';' and returns the
        /// result of Update. The pair is not checked against live adapters, so the next Get call
        /// resets it if it matches none.
        /// </summary>
        public async Task<dynamic> SetNetworkInterface(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("networkInterface");

                if (configuration.Count() == 0) return false;

                Configuration iFaceConfig = new Configuration();
                iFaceConfig.configId = Convert.ToInt64(configuration.Find(x => x.name == "settings").configId);
                iFaceConfig.section = "networkInterface";
                iFaceConfig.name = "settings";
                
                dynamic d = data;
                
                iFaceConfig.value = d.name + ";" + d.IPAddress;

                return new ConfigurationEntity().Update(iFaceConfig);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// activeIndex is a position in niList, and 0 is the default entry.
        /// </summary>
        private class IFaceList
        {
            public int activeIndex { get; set; }
            public List<IFaceInfo> niList { get; set; }
        }

        private class IFaceInfo
        {
            public string name { get; set; }
            public string IPAddress { get; set; }
        }
    }
}
