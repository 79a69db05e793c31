// Stands in for the WMI classes Win32_Processor, Win32_PhysicalMemory, Win32_SoundDevice, Win32_VideoController and
// Win32_TemperatureProbe: only the properties SysInfo reads, with WMI's types, read from /proc, /sys and the X screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace System.Management
{
	internal static class Win32Classes
	{
		[DllImport("libX11")]
		private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11")]
		private static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11")]
		private static extern int XDefaultScreen(IntPtr display);
		[DllImport("libX11")]
		private static extern int XDefaultDepth(IntPtr display, int screen);
		[DllImport("libX11")]
		private static extern IntPtr XRootWindow(IntPtr display, int screen);
		[DllImport("libXrandr.so.2")]
		private static extern IntPtr XRRGetScreenInfo(IntPtr display, IntPtr window);
		[DllImport("libXrandr.so.2")]
		private static extern short XRRConfigCurrentRate(IntPtr config);
		[DllImport("libXrandr.so.2")]
		private static extern void XRRFreeScreenConfigInfo(IntPtr config);

		internal static List<ManagementObject> Query(string className)
		{
			switch (className)
			{
				case "Win32_Processor": return Processors();
				case "Win32_PhysicalMemory": return PhysicalMemory();
				case "Win32_SoundDevice": return SoundDevices();
				case "Win32_VideoController": return VideoControllers();
				case "Win32_TemperatureProbe": return TemperatureProbes();
			}
			throw new NotSupportedException("Invalid class " + className);
		}

		/// <summary>
		/// One object per physical package of /proc/cpuinfo, as WMI gives. Family is the CPUID family, Revision
		/// model and stepping as WMI packs them on x86, L2CacheSize the package's level-2 caches from sysfs, and
		/// LoadPercentage the package's busy share of /proc/stat over one second, the time WMI averages over.
		/// </summary>
		private static List<ManagementObject> Processors()
		{
			List<Dictionary<string, string>> cpus = new List<Dictionary<string, string>>();
			foreach (string block in File.ReadAllText("/proc/cpuinfo").Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				Dictionary<string, string> cpu = new Dictionary<string, string>();
				foreach (string line in block.Split('\n'))
				{
					int colon = line.IndexOf(':');
					if (colon > 0) { cpu[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim(); }
				}
				if (cpu.ContainsKey("processor")) { cpus.Add(cpu); }
			}
			Dictionary<string, long[]> before = CpuTimes();
			Thread.Sleep(1000);
			Dictionary<string, long[]> after = CpuTimes();
			List<ManagementObject> list = new List<ManagementObject>();
			foreach (IGrouping<string, Dictionary<string, string>> package in cpus.GroupBy(c => Value(c, "physical id")))
			{
				Dictionary<string, string> first = package.First();
				ManagementObject mo = new ManagementObject();
				mo.Properties["Manufacturer"] = Value(first, "vendor_id");
				mo.Properties["Name"] = Value(first, "model name");
				mo.Properties["Stepping"] = Value(first, "stepping");
				double mhz;
				if (double.TryParse(Value(first, "cpu MHz"), NumberStyles.Float, CultureInfo.InvariantCulture, out mhz)) { mo.Properties["CurrentClockSpeed"] = (uint)Math.Round(mhz); }
				ushort family, model, stepping;
				if (ushort.TryParse(Value(first, "cpu family"), out family)) { mo.Properties["Family"] = family; }
				if (ushort.TryParse(Value(first, "model"), out model) && ushort.TryParse(Value(first, "stepping"), out stepping)) { mo.Properties["Revision"] = (ushort)(model << 8 | stepping); }
				Dictionary<string, uint> l2 = new Dictionary<string, uint>();
				long busy = 0, total = 0;
				foreach (Dictionary<string, string> cpu in package)
				{
					string cache = "/sys/devices/system/cpu/cpu" + cpu["processor"] + "/cache";
					foreach (string index in Directory.Exists(cache) ? Directory.GetDirectories(cache, "index*") : new string[0])
					{
						// A cache shared by several processors counts once.
						if (File.ReadAllText(index + "/level").Trim() == "2") { l2[File.ReadAllText(index + "/shared_cpu_list")] = uint.Parse(File.ReadAllText(index + "/size").Trim().TrimEnd('K')); }
					}
					long[] b, a;
					if (before.TryGetValue("cpu" + cpu["processor"], out b) && after.TryGetValue("cpu" + cpu["processor"], out a))
					{
						busy += a[0] - b[0];
						total += a[1] - b[1];
					}
				}
				if (l2.Count > 0) { mo.Properties["L2CacheSize"] = (uint)l2.Values.Sum(s => (long)s); }
				if (total > 0) { mo.Properties["LoadPercentage"] = (ushort)(busy * 100 / total); }
				list.Add(mo);
			}
			return list;
		}

		/// <summary>Busy and total jiffies of each "cpuN" line of /proc/stat (idle and iowait are not busy).</summary>
		private static Dictionary<string, long[]> CpuTimes()
		{
			Dictionary<string, long[]> times = new Dictionary<string, long[]>();
			foreach (Match line in Regex.Matches(File.ReadAllText("/proc/stat"), @"^(cpu\d+) (.*)$", RegexOptions.Multiline))
			{
				long[] fields = line.Groups[2].Value.Split(' ').Take(8).Select(long.Parse).ToArray();
				times[line.Groups[1].Value] = new long[] { fields.Sum() - fields[3] - fields[4], fields.Sum() };
			}
			return times;
		}

		private static string Value(Dictionary<string, string> fields, string name)
		{
			string value;
			fields.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// Linux names no memory modules without root: one object whose Capacity is the online memory blocks of
		/// /sys/devices/system/memory, or MemTotal of /proc/meminfo where the kernel has no such blocks; no BankLabel.
		/// </summary>
		private static List<ManagementObject> PhysicalMemory()
		{
			ManagementObject mo = new ManagementObject();
			string blocks = "/sys/devices/system/memory";
			if (File.Exists(blocks + "/block_size_bytes"))
			{
				ulong size = ulong.Parse(File.ReadAllText(blocks + "/block_size_bytes").Trim(), NumberStyles.HexNumber);
				mo.Properties["Capacity"] = size * (ulong)Directory.GetDirectories(blocks, "memory*").Count(d => File.ReadAllText(d + "/online").Trim() == "1");
			}
			else
			{
				mo.Properties["Capacity"] = ulong.Parse(Regex.Match(File.ReadAllText("/proc/meminfo"), @"^MemTotal:\s+(\d+)", RegexOptions.Multiline).Groups[1].Value) * 1024;
			}
			return new List<ManagementObject> { mo };
		}

		/// <summary>One object per ALSA card of /proc/asound/cards (" 0 [PCH ]: HDA-Intel - HDA Intel PCH"), the name after " - " as Caption.</summary>
		private static List<ManagementObject> SoundDevices()
		{
			List<ManagementObject> list = new List<ManagementObject>();
			string cards = File.Exists("/proc/asound/cards") ? File.ReadAllText("/proc/asound/cards") : string.Empty;
			foreach (Match card in Regex.Matches(cards, @"^ *\d+ \[.*\]: .*? - (.*)$", RegexOptions.Multiline))
			{
				ManagementObject mo = new ManagementObject();
				mo.Properties["Caption"] = card.Groups[1].Value.Trim();
				list.Add(mo);
			}
			return list;
		}

		/// <summary>
		/// One object, the controller of the screen this program draws on: the size of Screen.PrimaryScreen, the depth and
		/// RandR refresh rate of the X display (0 Hz, unknown, is left null), and the driver (as Name) and video memory of
		/// the first DRM card of /sys/class/drm where there is one.
		/// </summary>
		private static List<ManagementObject> VideoControllers()
		{
			ManagementObject mo = new ManagementObject();
			string card = Directory.Exists("/sys/class/drm") ? Directory.GetDirectories("/sys/class/drm").Where(d => Regex.IsMatch(Path.GetFileName(d), @"^card\d+$")).OrderBy(d => d).FirstOrDefault() : null;
			if (card != null)
			{
				Match driver = Regex.Match(File.ReadAllText(card + "/device/uevent"), @"^DRIVER=(.*)$", RegexOptions.Multiline);
				if (driver.Success) { mo.Properties["Name"] = driver.Groups[1].Value; }
				if (File.Exists(card + "/device/mem_info_vram_total")) { mo.Properties["AdapterRAM"] = (uint)Math.Min(ulong.Parse(File.ReadAllText(card + "/device/mem_info_vram_total").Trim()), uint.MaxValue); }
			}
			mo.Properties["CurrentHorizontalResolution"] = (uint)Screen.PrimaryScreen.Bounds.Width;
			mo.Properties["CurrentVerticalResolution"] = (uint)Screen.PrimaryScreen.Bounds.Height;
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			if (display != IntPtr.Zero)
			{
				int screen = XDefaultScreen(display);
				mo.Properties["CurrentBitsPerPixel"] = (uint)XDefaultDepth(display, screen);
				IntPtr config = XRRGetScreenInfo(display, XRootWindow(display, screen));
				if (config != IntPtr.Zero)
				{
					short rate = XRRConfigCurrentRate(config);
					if (rate > 0) { mo.Properties["CurrentRefreshRate"] = (uint)rate; }
					XRRFreeScreenConfigInfo(config);
				}
				XCloseDisplay(display);
			}
			return new List<ManagementObject> { mo };
		}

		/// <summary>
		/// One object per thermal zone of /sys/class/thermal: its type as Name and its temperature (millidegrees Celsius)
		/// as CurrentReading in tenths of a degree Celsius, the unit WMI documents for it; a zone that cannot be read
		/// now has no CurrentReading.
		/// </summary>
		private static List<ManagementObject> TemperatureProbes()
		{
			List<ManagementObject> list = new List<ManagementObject>();
			foreach (string zone in Directory.Exists("/sys/class/thermal") ? Directory.GetDirectories("/sys/class/thermal", "thermal_zone*") : new string[0])
			{
				ManagementObject mo = new ManagementObject();
				mo.Properties["Name"] = File.ReadAllText(zone + "/type").Trim();
				try
				{
					mo.Properties["CurrentReading"] = int.Parse(File.ReadAllText(zone + "/temp").Trim()) / 100;
				}
				catch (IOException)
				{
				}
				list.Add(mo);
			}
			return list;
		}
	}
}
