using System;
using System.Collections.Generic;
using System.Text;

namespace LannoDor.Net {
    public static class Helper {
        /// <summary>
        /// Returns the prefered protocols from settings
        /// </summary>
        /// <returns>Returns the prefered addressfamily array from settings</returns>
        public static System.Net.Sockets.AddressFamily[] GetPreferedProtocols() {
            Settings.Profile profile = MainForm.Instance.Profile;

            // Returns null when the preference is off or names no known family, so callers must
            // treat null as having no preference.
            if(profile.GetBool("Net.UsePreferedNetwork", false)) {
                string val = profile.GetString("Net.PreferedNetwork", "IPv4 then IPv6");
                string[] strs = val.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                var result = new List<System.Net.Sockets.AddressFamily>();
                foreach(string protocol in strs) {
                    // Words other than IPv4 and IPv6, such as "then", are skipped, so the order of
                    // the words sets the order of preference.
                    if(String.Equals(protocol, "IPv4", StringComparison.InvariantCultureIgnoreCase))
                        result.Add(System.Net.Sockets.AddressFamily.InterNetwork);
                    else if(String.Equals(protocol, "IPv6", StringComparison.InvariantCultureIgnoreCase))
                        result.Add(System.Net.Sockets.AddressFamily.InterNetworkV6);
                }
                if(result.Count > 0)
                    return result.ToArray();
            } else
                return null;
            return null;
        }

        public static System.Net.IPAddress GetLocalIPAddress() {
            Settings.Profile profile = MainForm.Instance.Profile;
            System.Net.IPAddress IP = System.Net.IPAddress.Any;
            if(profile.GetBool("Net.UseCustomBindToIP"))
                IP = System.Net.IPAddress.Parse(profile.GetString("Net.CustomBindToIP", System.Net.IPAddress.Any.ToString()));

            // Only the wildcard address, whether set in the profile or left unset, triggers a host
            // name lookup; any other bound address is returned as it is.
            if(IP.Equals(System.Net.IPAddress.Any)) {
                string hostName = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(hostName);
                if(hostEntry.AddressList.Length < 1)
                    throw new Exception("No IP found, check your network configuration");

                System.Net.Sockets.AddressFamily[] prefered = GetPreferedProtocols();
                if(prefered != null) {
                    foreach(System.Net.Sockets.AddressFamily p in prefered)
                        foreach(System.Net.IPAddress address in hostEntry.AddressList)
                            if(address.AddressFamily == p)
                                return address;
                }
                // With no preference, or no address matching it, the first resolved address is
                // used.
                return hostEntry.AddressList[0];

            } else
                return IP;
        }

        /// <summary>
        /// Returns the public IP address stored in settings
        /// </summary>
        /// <returns>public IP address or the local IP address if not set</returns>
        public static System.Net.IPAddress GetPublicIPAddress() {
            // The local address is always resolved first, even when a custom public address is
            // set, because it is the fallback for a missing setting.
            System.Net.IPAddress defaultIP = GetLocalIPAddress();
            Settings.Profile profile = MainForm.Instance.Profile;

            if(profile.GetBool("Net.UseCustomPublicIP", false))
                return System.Net.IPAddress.Parse(profile.GetString("Net.CustomPublicIP", defaultIP.ToString()));
            else
                 return defaultIP;
        }

        public static System.Net.Sockets.TcpListener CreateTcpListener() {
            System.Net.Sockets.TcpListener listener = null;
            System.Net.IPAddress IP = GetLocalIPAddress();

            Settings.Profile profile = MainForm.Instance.Profile;
            if(profile.GetBool("Net.UseCustomIncomingPorts")) {
                Settings.PortCollection ports;
                // The return value of TryParse is ignored, so a setting that fails to parse leaves
                // ports as whatever TryParse puts out.
                Settings.PortCollection.TryParse(profile.GetString("Net.CustomIncomingPorts", "0"), out ports);

                // Ports are tried in the collection's order and the first one that starts is kept;
                // a port that is busy or refused is skipped.
                foreach(int port in ports)
                    try {
                        listener = new System.Net.Sockets.TcpListener(IP, port);
                        listener.Start();
                        break;
                    } catch {
                        listener = null;
                    }
            }

            // When no custom port works, or custom ports are off, port 0 lets the system pick a
            // free port.
            if(listener == null) {
                listener = new System.Net.Sockets.TcpListener(IP, 0);
                listener.Start();
            }
            return listener;
        }

        /// <summary>
        /// Creates a string for an IP address
        /// </summary>
        /// <param name="ip">the IPAddress</param>
        /// <returns>ip as a string, numeric if IPv4</returns>
        public static string IpToString(System.Net.IPAddress ip) {
            return IpToString(ip, true);
        }

        /// <summary>
        /// Creates a string for an IP address
        /// </summary>
        /// <param name="ip">the IPAddress</param>
        /// <param name="numericIpv4">if ip is IPv4 and numericIpv4 is true, ip will be converted to numeric</param>
        /// <returns>ip as a string</returns>
        public static string IpToString(System.Net.IPAddress ip, bool numericIpv4) {
            // The numeric form is used only for IPv4 and only when the profile does not set
            // Net.NoNumericIP; IPv6 and opted-out addresses keep their usual text form.
            if(numericIpv4 && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                && !MainForm.Instance.Profile.GetBool("Net.NoNumericIP", false)) {
                int val = (int)ip.Address;
                return ((uint)System.Net.IPAddress.HostToNetworkOrder(val)).ToString();
            }
            return ip.ToString();
        }

        public static System.Net.EndPoint GetEndPoint(String addr, String port) {
            uint IP = 0;
            // A non-numeric or out-of-range port throws FormatException or OverflowException; it
            // is not caught here.
            int nport = int.Parse(port);

            // A decimal address from a direct transfer offer is read as an unsigned 32-bit number;
            // anything else goes to IPAddress.Parse instead.
            if(UInt32.TryParse(addr, out IP)) {
                // This reverses IpToString: the number is put back into memory order so that new
                // IPAddress(uint) yields the same octets.
                IP = (uint)System.Net.IPAddress.NetworkToHostOrder((int)IP);
                return new System.Net.IPEndPoint(new System.Net.IPAddress(IP), nport);
            } else
                return new System.Net.IPEndPoint(System.Net.IPAddress.Parse(addr), nport);
        }

        /// <summary>
        /// Returns a safe filename for safe storage in the file system.
        /// For instance replaces / with _
        /// </summary>
        /// <param name="fileName">The filename that will be made file system safe</param>
        /// <returns>File system safe filename</returns>
        public static string MakeSafeFileName(String fileName) {
            // Backslashes are changed to slashes first, so both kinds of separator end up as
            // underscores; a drive or stream colon does too.
            fileName = fileName.Replace('\\', '/');
            fileName = fileName.Replace('/', '_').Replace(':', '_');
            // A name of dots and spaces only (or none) would name the folder or its parent.
            if(fileName.Trim('.', ' ').Length == 0)
                fileName = "_" + fileName;
            return fileName;
        }
    }
}
