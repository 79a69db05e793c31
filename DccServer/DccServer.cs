using System;
using System.Collections;
using System.Xml;
using LannoDor;
using LannoDor.Net;
using LannoDor.Forms;
using System.Text.RegularExpressions;

namespace DccServer
{
	/// <summary>
	/// A plugin that allows users to share the files they wish
	/// </summary>
	[Serializable]
	public class Plugin: LannoDor.BooPlugin
	{
		/// <summary>
		/// A hashtable containing all the shares with their guids
		/// </summary>
		private Hashtable _ShareGuids;
		/// <summary>
		/// A hashtable containing all the shares with their filenames
		/// </summary>
		private Hashtable _ShareFilenames;
		/// <summary>
		/// A list of all the opened servers
		/// </summary>
		private ArrayList _Servers;

		/// <summary>
		/// Creates the plugin with empty share and server lists
		/// </summary>
		public Plugin()
		{
			_ShareGuids = new Hashtable();
			_ShareFilenames = new Hashtable();
			_Servers = new ArrayList();
		}
	
		#region Events

		/// <summary>
		/// Called when a ctcp dcc is received
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnCtcpDcc(object sender, LannoDor.CtcpEventArgs e)
		{
			try
			{
				// Splits on single spaces. Two spaces in a row give an empty entry, and a file
				// name that contains spaces is cut at its first space.
				string[] prms = new Regex(" ").Split(e.Message);
				string cmd = prms[0].ToUpper();

				switch(cmd)
				{
					case "GET": // dcc get
					{
						// A GET with no argument throws here, and the catch below traces it.
						string filename = prms[1];
						// The requested name is taken only from the request, so it can be an
						// identifier or a file name that was registered as a share.
						Share share = GetShare(filename);
						// Requests for names that are not shared are dropped silently, with no
						// reply to the requester.
						if(share!=null)
						{
							Trace("OK="+e.Message);
							// Send file
							LannoDor.Net.DccWriter dw = new LannoDor.Net.DccWriter(e.Data.IrcClient, e.Who, share.Filename);
							LannoDor.Net.FileTransferMgr.Instance.Add(dw);
						}
						break;
					}
				}
			}
			catch(Exception ex)
			{
				Trace(ex);
			}
		}

		/// <summary>
		/// Called when a server is added
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="server"></param>
		public void OnServerAdded(object sender, LannoDor.Forms.ServerWindow server)
		{
			// The handler is attached per connection, so only servers added after Load receive it.
			// Load passes true, which appears to cover servers already open.
			server.IrcClient.AddSpecificCtcpRequestHandler("DCC", new LannoDor.CtcpEventHandler(OnCtcpDcc));
			_Servers.Add(server);
		}

		/// <summary>
		/// Called when a server is removed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="server"></param>
		public void OnServerRemoved(object sender, LannoDor.Forms.ServerWindow server)
		{
			// A new delegate for the same method and target compares equal to the one added, so
			// this removes the handler attached in OnServerAdded.
			server.IrcClient.RemoveSpecificCtcpRequestHandler("DCC", new LannoDor.CtcpEventHandler(this.OnCtcpDcc));
			_Servers.Remove(server);
		}

		#endregion // Events

		#region Plugin API

		/// <summary>
		/// Called when the plugin is loaded
		/// </summary>
		public override void Load()
		{
			RegisterCmd("DccServer.Share", new CmdProc(this.Cmd_Share));
			RegisterCmd("DccServer.Remove", new CmdProc(this.Cmd_Remove));
			RegisterCmd("DccServer.Clear", new CmdProc(this.Cmd_Clear));
			RegisterCmd("DccServer.List", new CmdProc(this.Cmd_List));

			ServerMgr.Instance.AddServerEvents(
				new ServerEventHandler(OnServerAdded),
				new ServerEventHandler(OnServerRemoved),
				true);
		}

		/// <summary>
		/// Called when the plugin is unloaded
		/// </summary>
		public override void Unload()
		{
			UnregisterAllCmds();
			ServerMgr.Instance.RemoveServerEvents(
				new ServerEventHandler(OnServerAdded),
				new ServerEventHandler(OnServerRemoved),
				true);
		}
	
		#endregion // Plugin API

		#region Share Management

		/// <summary>
		/// Gets a share by it's filename
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public Share GetShareByFilename(string filename)
		{
			// Keys are case-sensitive strings, so two paths that differ only in case are separate
			// shares.
			if(_ShareFilenames.ContainsKey(filename))
			{
				return (Share)_ShareFilenames[filename];
			}
			return null;
		}

		/// <summary>
		/// Gets a share by it's unique global identifier
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		public Share GetShareByGuid(Guid guid)
		{
			if(_ShareGuids.ContainsKey(guid))
			{
				return (Share)_ShareGuids[guid];
			}
			return null;
		}

		/// <summary>
		/// Gets a share using a unique global identifier or it's filename
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Share GetShare(string name)
		{
			try
			{
				// Any name that parses as a Guid is looked up only by identifier. If no share has
				// that identifier, the result is null even if a file has that name.
				Guid guid = new Guid(name);
				if(_ShareGuids.ContainsKey(guid))
				{
					return (Share)_ShareGuids[guid];
				}
			}
			catch(Exception)
			{
				if(_ShareFilenames.ContainsKey(name))
				{
					return (Share)_ShareFilenames[name];
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a new share
		/// </summary>
		/// <param name="filename"></param>
		public Share CreateShare(string filename)
		{
			// Sharing the same file name twice returns the existing share with its original
			// identifier.
			Share share = GetShareByFilename(filename);
			if(share!=null)
			{
				return share;
			}
			else
			{
				share = new Share(filename);
				// Both tables must always hold the same shares. Every add and remove touches both.
				_ShareGuids[share.Guid]=share;
				_ShareFilenames[share.Filename]=share;
				return share;
			}
		}

		/// <summary>
		/// Removes an existing share
		/// </summary>
		/// <param name="share"></param>
		/// <returns></returns>
		public bool DestroyShare(Share share)
		{
			// The check uses the identifier table only. This relies on both tables being kept in
			// step.
			if(share!=null&&_ShareGuids.ContainsKey(share.Guid))
			{
				_ShareGuids.Remove(share.Guid);
				_ShareFilenames.Remove(share.Filename);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes an existing share using it's guid or filename
		/// </summary>
		/// <param name="name"></param>
		public bool DestroyShare(string name)
		{
			return DestroyShare(GetShare(name));
		}

		/// <summary>
		/// Removes all shares clearing the lists
		/// </summary>
		public void ClearShares()
		{
			_ShareGuids.Clear();
			_ShareFilenames.Clear();
		}
		
		#endregion // Share Management
		
		#region IO
		
		/// <summary>
		/// Loads shares from an xml node
		/// </summary>
		/// <param name="xml"></param>
		public void LoadShares(System.Xml.XmlNode xml)
		{
		}

		/// <summary>
		/// Saves shares to an xml stream
		/// </summary>
		/// <param name="xml"></param>
		public void SaveShares(System.Xml.XmlWriter xml)
		{
			xml.WriteStartElement("Shares");
			// Shares are written in hashtable order, which is not the order they were added. No
			// shares gives an empty Shares element.
			foreach(Share share in _ShareGuids.Values)
			{
				xml.WriteStartElement("Share");
				share.Save(xml);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();
		}
		
		#endregion // IO
	
		#region Plugin Commands

		/// <summary>
		/// Called when the command '/DccServer.Share' is executed
		/// </summary>
		/// <param name="e"></param>
		public void Cmd_Share(LannoDor.CmdArgs e)
		{
			e.Window.PrintError("Not implemented :(");
		}

		/// <summary>
		/// Called when the command '/DccServer.Remove' is executed
		/// </summary>
		/// <param name="e"></param>
		public void Cmd_Remove(LannoDor.CmdArgs e)
		{
			// The whole parameter string is passed, so a file name containing spaces works here.
			// An identifier must be in a form that Guid accepts.
			if(DestroyShare(e.ParamStr))
			{
				e.Window.PrintNotice("Share removed");
			}
			else
			{
				e.Window.PrintError("Share not found");
			}
		}

		/// <summary>
		/// Called when the command '/DccServer.Clear' is executed
		/// </summary>
		/// <param name="e"></param>
		public void Cmd_Clear(LannoDor.CmdArgs e)
		{
			ClearShares();
			e.Window.PrintNotice("All shares removed");
		}
		
		/// <summary>
		/// Called when the command '/DccServer.List' is executed
		/// </summary>
		/// <param name="e"></param>
		public void Cmd_List(LannoDor.CmdArgs e)
		{
			e.Window.PrintNotice("Shared files:");
			// Listing order follows the hashtable and is unspecified.
			foreach(object o in _ShareGuids)
			{
				Share share = ((System.Collections.DictionaryEntry)o).Value as Share;
				e.Window.PrintNotice(share.Guid.ToString()+" - "+share.Filename);
			}
			e.Window.PrintNotice("End of share list");
		}

		#endregion // Plugin Commands
	}
}
