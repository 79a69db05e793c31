/*
 * Adds a "System Info" submenu to chat window context menus. Clicking an item gathers a report
 * about the machine and sends it as IRC messages to that window's target. Load subscribes
 * WindowContextMenuCreated to the static BaseWindow event. That handler stores the chat window in
 * each menu item's Tag, and every click handler reads Tag back from the sender to know where to
 * send. Reports come from WMI queries, a performance counter, DriveInfo, NetworkInterface and
 * My.Computer, and all output goes through Send.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Welsabex.CSharp.MyServices;
using Boo.Lang.Runtime;
using LannoDor;
using LannoDor.Forms;

[Serializable()]
public class SysInfo : BooPlugin
{
	
	public SysInfo()
	{
	}
	
	/// <summary>
	/// The text object is cast to string, so passing any other type throws InvalidCastException
	/// before anything is sent.
	/// </summary>
	public void Send(ChatWindow chat, object text)
	{
		chat.Server.IrcClient.SendMessage(chat.Target, ((string) text));
	}
	
	/// <summary>
	/// Runs seven handlers in the order OS, CPU, HDD, RAM, SND, NET, GFX, passing the same sender
	/// so each finds the chat window in its Tag. Temp is not included, and an exception in one
	/// handler stops the ones after it.
	/// </summary>
	public void All_Click(object sender, object e)
	{
		OS_Click(sender, e);
		CPU_Click(sender, e);
		HDD_Click(sender, e);
		RAM_Click(sender, e);
		SND_Click(sender, e);
		NET_Click(sender, e);
		GFX_Click(sender, e);
	}
	
	public void OS_Click(object sender, object e)
	{
		PerformanceCounter tPC = new PerformanceCounter("System", "System Up Time");
		// The result of this first read is discarded; only the second read is used as the uptime
		// in seconds.
		tPC.NextValue();
		TimeSpan tTS = TimeSpan.FromSeconds(tPC.NextValue());
		tPC.Dispose();
		// Seconds are dropped and days are unbounded. For example, 93784 seconds is 86400 + 7200 +
		// 180 + 4, so it reads "1 days, 2 hours and 3 minutes".
		string tUtime = (("Uptime: " + tTS.Days) 
					+ (" days, " 
					+ (tTS.Hours + (" hours and " + (tTS.Minutes + " minutes")))));
		string OS = (("[OS] " + My.Computer.Info.OSFullName) 
					+ (" (Version " + (My.Computer.Info.OSVersion + ") ")));
		OS = (OS + ((((Process.GetProcesses().Length) 
					+ " processes running, ") 
					+ tUtime)));
		// The sender must have a Tag property holding a ChatWindow (set in
		// WindowContextMenuCreated), otherwise this cast throws.
		ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
		Send(chat, OS);
	}
	
	public void CPU_Click(object sender, object e)
	{
		string dSpeed = string.Empty;
		ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
		if ((searcher != null))
		{
			// Each Win32_Processor instance becomes its own message, numbered from 1 in query
			// order.
			int cpuNumber = 1;
			foreach (ManagementObject cpu in searcher.Get())
			{
				string st = (("[CPU] #" + cpuNumber) + ": ");
				// Each property is appended only when WMI returns it non-null, and the Boo runtime
				// performs the concatenation. Every part ends with its own separator, so the text
				// before the load figure ends with ", " or " ".
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"Manufacturer"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
									"Manufacturer"}), " "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"Name"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
									"Name"}), " "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"CurrentClockSpeed"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "@ ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"CurrentClockSpeed"})), "MHz, "))));
				}
				if ((dSpeed.Length > 0))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, "(" + dSpeed + ")")));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"SocketDesignation"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
									"SocketDesignation"}), ", "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"ExtClock"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "FSB: ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"ExtClock"})), "MHz, "))));
				}
				// The L2 part needs a size greater than zero, and L2CacheSpeed is only looked at
				// inside this branch. With size 512 and no speed, the text ends "L2: 512kB @ "
				// with nothing after the "@".
				if (((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
								"L2CacheSize"}) != null) 
							&& RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"L2CacheSize"}), 0))))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "L2: ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"L2CacheSize"})), "kB @ "))));
					if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
								"L2CacheSpeed"}) != null))
					{
						st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"L2CacheSpeed"}), "MHz, "))));
					}
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"Revision"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "Rev: ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"Revision"})), ", "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"Stepping"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "Stepping: ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"Stepping"})), ", "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"Family"}) != null))
				{
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "Family: ", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"Family"})), ", "))));
				}
				if ((RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
							"LoadPercentage"}) != null))
				{
					// A load of 12 is appended as " (12% Load)".
					st = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", st, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", " (", RuntimeServices.GetSlice(cpu, string.Empty, new object[] {
										"LoadPercentage"})), "% Load)"))));
				}
				ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
				Send(chat, st);
				cpuNumber++;
			}
		}
	}
	
	public void HDD_Click(object sender, object e)
	{
		// Collects one bracketed segment per fixed drive into a single message, while also summing
		// the free and total bytes.
		string line = "[HDD]";
		ulong total = 0;
		ulong free = 0;
		foreach (DriveInfo drive in My.Computer.FileSystem.Drives)
		{
			// Any drive that throws, such as one that is not ready, is skipped and adds nothing to
			// the list or the totals.
			try
			{
				// Only fixed drives are reported; removable, network and optical drives are
				// ignored.
				if ((drive.DriveType == System.IO.DriveType.Fixed))
				{
					// Both sizes are read before the line is extended, so a drive that throws here
					// leaves no partial text behind.
					long frStorage = drive.TotalFreeSpace;
					long tStorage = drive.TotalSize;
					line = line + " [" + drive.Name + " ";
					// A failure reading the label only drops the label; the drive is still listed.
					try
					{
						if (drive.VolumeLabel != null && drive.VolumeLabel.Length > 0)
						{
							line = line + "(" + drive.VolumeLabel + ") ";
						}
					}
					catch
					{
					}
					line = line + LannoDor.Util.FormatSize(frStorage) + "/" + LannoDor.Util.FormatSize(tStorage) + " free";
					line = line + "]";
					// The additions are checked, so an overflow throws OverflowException, which
					// the outer catch handles.
					free = checked((ulong) ((long) free + frStorage));
					total = checked((ulong) ((long) total + tStorage));
				}
			}
			catch (Exception)
			{
			}
		}
		// Two messages are sent. If no fixed drive succeeds, the first is just "[HDD]" and the
		// totals are formatted from zero.
		ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
		Send(chat, line);
		line = "[HDD] Total: " + LannoDor.Util.FormatSize(total) + " - Free: " + LannoDor.Util.FormatSize(free);
		Send(chat, line);
	}
	
	public void RAM_Click(object sender, object e)
	{
		ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory");
		if ((searcher != null))
		{
			var line = "[RAM] ";
			ulong total = 0;
			// Lists each memory module's capacity, prefixed by its bank label when that label is
			// non-empty. The capacities are also summed into total.
			foreach (ManagementObject mo in searcher.Get())
			{
				if (((RuntimeServices.GetSlice(mo, string.Empty, new object[] {
								"BankLabel"}) != null) 
							&& RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetSlice(mo, string.Empty, new object[] {
										"BankLabel"}), "Length"), 0))))
				{
					line = ((string) (RuntimeServices.InvokeBinaryOperator("op_Addition", line, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(mo, string.Empty, new object[] {
									"BankLabel"}), ": "))));
				}
				line = line + LannoDor.Util.FormatSize(RuntimeServices.GetSlice(mo, string.Empty, new object[] {
								"Capacity"})) + ", ";
				// Capacity is added through the Boo runtime and then unboxed to ulong, so total
				// becomes the sum of every module's reported capacity.
				total = RuntimeServices.UnboxUInt64(RuntimeServices.InvokeBinaryOperator("op_Addition", total, RuntimeServices.GetSlice(mo, string.Empty, new object[] {
								"Capacity"})));
			}
			line = line + "Total: " + LannoDor.Util.FormatSize(total);
			// The free figure comes from the OS available physical memory, not from WMI.
			line = line + " (" + LannoDor.Util.FormatSize(My.Computer.Info.AvailablePhysicalMemory) + " free)";
			ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
			Send(chat, line);
		}
		else
		{
			var line = "[RAM] ";
			ulong totalMemory = My.Computer.Info.TotalPhysicalMemory;
			ulong freeMemory = My.Computer.Info.AvailablePhysicalMemory;
			line = line + LannoDor.Util.FormatSize(freeMemory) + "/" + LannoDor.Util.FormatSize(totalMemory) + " free";
			ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
			Send(chat, line);
		}
	}
	
	public void SND_Click(object sender, object e)
	{
		ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SoundDevice");
		if ((searcher != null))
		{
			// Sends one message per Win32_SoundDevice instance, containing its Caption.
			foreach (ManagementObject o in searcher.Get())
			{
				var x = "[SND] " + o["Caption"];
				ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
				Send(chat, x);
			}
		}
	}
	
	public void NET_Click(object sender, object e)
	{
		if (NetworkInterface.GetIsNetworkAvailable())
		{
			// n numbers only the interfaces that are reported, while i walks all of them. Skipped
			// loopback interfaces therefore leave no gap in the numbering.
			int n = 1;
			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			int i = 0;
			for (int icnt = interfaces.Length; i < icnt; i++)
			{
				// Loopback is detected by comparing the enum's name as a string.
				if (interfaces[i].NetworkInterfaceType.ToString() == "Loopback")
				{
					continue;
				}
				IPInterfaceProperties prop = interfaces[i].GetIPProperties();
				IPv4InterfaceStatistics IPv4Stat = interfaces[i].GetIPv4Statistics();
				// Speed is in bits per second and uses integer division. For example, 100000000
				// becomes 100Mbps, and anything under 1000000 shows 0Mbps.
				string s = "[NET] #" + n + " " + interfaces[i].Name + " " + (interfaces[i].Speed / 1000000L) + "Mbps";
				// When present, IPv4 traffic totals are added, formatted through FormatSize.
				if ((IPv4Stat != null))
				{
					s = s + " - IPv4: ";
					s = s + LannoDor.Util.FormatSize(IPv4Stat.BytesReceived) + " received, ";
					s = s + LannoDor.Util.FormatSize(IPv4Stat.BytesSent) + " sent ";
				}
				if ((prop != null))
				{
					int count = prop.UnicastAddresses.Count;
					// Every unicast address is appended, IPv4 and IPv6 alike, each with its own "
					// - Addr: " prefix.
					for (int idx = 0; idx < count; idx++)
					{
						s = s + " - Addr: " + prop.UnicastAddresses[idx].Address;
					}
				}
				s = s + " (" + interfaces[i].NetworkInterfaceType + ") ";
				ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
				Send(chat, s);
				n++;
			}
		}
		else
		{
			ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
			Send(chat, "[NET] Not available");
		}
	}
	
	public void GFX_Click(object sender, object e)
	{
		// Only the first video controller returned is reported, because the loop breaks after
		// sending one message.
		ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
		if ((searcher != null))
		{
			string s;
			foreach (ManagementObject controller in searcher.Get())
			{
				s = "[GFX] " + controller["Name"] + " ";
				// Adapter memory is included only when WMI reports it. The mode fields are
				// concatenated regardless, so a null value leaves an empty gap, as in "Mode: xx"
				// followed by "bpp".
				if ((controller["AdapterRAM"] != null))
				{
					s = s + LannoDor.Util.FormatSize(controller["AdapterRAM"]) + ", ";
				}
				// A typical result reads "Mode: 1920x1080x32bpp @ 60Hz ".
				s = s + "Mode: " + controller["CurrentHorizontalResolution"] + "x" + controller["CurrentVerticalResolution"] + "x" + controller["CurrentBitsPerPixel"] + "bpp @ " + controller["CurrentRefreshRate"] + "Hz ";
				ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
				Send(chat, s);
				break;
			}
		}
	}
	
	public void Temp_Click(object sender, object e)
	{
		ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_TemperatureProbe");
		if ((searcher != null))
		{
			// Joins every probe into one message of "Name: reading" pairs. If no probe is found,
			// nothing is sent.
			string s = string.Empty;
			foreach (ManagementObject probe in searcher.Get())
			{
				s += probe["Name"] + ": ";
				s += probe["CurrentReading"] + ", ";
			}
			if ((s.Length > 0))
			{
				// Cuts the trailing ", ", so "a: 1, b: 2, " becomes "a: 1, b: 2".
				s = s.Substring(0, s.Length - 2);
				ChatWindow chat = (ChatWindow) RuntimeServices.GetProperty(sender, "Tag");
				Send(chat, "[Temp] " + s);
			}
		}
	}
	
	public void WindowContextMenuCreated(object sender, ContextMenuCreatedEventArgs e)
	{
		// Non-chat windows get no submenu, since every handler needs a ChatWindow to send to.
		if (!(e.Window is ChatWindow))
		{
			return;
		}
		ToolStripMenuItem item = e.Tools.DropDownItems.Add("System Info") as ToolStripMenuItem;
		ToolStripItem sitem;
		// Every report item gets the window as its Tag; the click handlers rely on this to find
		// their target.
		sitem = item.DropDownItems.Add("All");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(All_Click);
		// The "-" entry acts as a divider and gets no Tag or handler.
		sitem = item.DropDownItems.Add("-");
		sitem = item.DropDownItems.Add("OS");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(OS_Click);
		sitem = item.DropDownItems.Add("CPU");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(CPU_Click);
		sitem = item.DropDownItems.Add("HDD");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(HDD_Click);
		sitem = item.DropDownItems.Add("RAM");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(RAM_Click);
		sitem = item.DropDownItems.Add("SND");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(SND_Click);
		sitem = item.DropDownItems.Add("NET");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(NET_Click);
		sitem = item.DropDownItems.Add("GFX");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(GFX_Click);
		sitem = item.DropDownItems.Add("Temp");
		sitem.Tag = e.Window;
		sitem.Click += new EventHandler(Temp_Click);
	}
	
	public override void Load()
	{
		// The event is static, so this subscription keeps the plugin instance reachable until
		// Unload removes it.
		LannoDor.Forms.BaseWindow.WindowContextMenuCreated += new ContextMenuCreatedEventHandler(WindowContextMenuCreated);
	}
	
	public override void Unload()
	{
		UnregisterAllCmds();
		// Removing a newly created delegate works because delegates compare equal when they share
		// the same target and method.
		LannoDor.Forms.BaseWindow.WindowContextMenuCreated -= new ContextMenuCreatedEventHandler(WindowContextMenuCreated);
	}
}
