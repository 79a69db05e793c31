using System;

namespace DccServer
{
	/// <summary>
	/// Represents a shared file
	/// </summary>
	[Serializable]
	public class Share
	{
		/// <summary>
		/// The unique global identifier assigned to the share
		/// </summary>
		private Guid _Guid;

		/// <summary>
		/// The physical file that is being shared
		/// </summary>
		private string _Filename;

		/// <summary>
		/// Gets a share's unique global identifier
		/// </summary>
		public Guid Guid
		{
			get
			{
				return _Guid;
			}
		}

		/// <summary>
		/// Gets the share's physical file name
		/// </summary>
		public string Filename
		{
			get
			{
				return _Filename;
			}
		}

		/// <summary>
		/// Creates a new share for dcc transfer
		/// </summary>
		/// <param name="filename"></param>
		public Share(string filename)
		{
			_Filename = filename;
			// Each share gets a fresh random identifier, so a requester can ask for it without
			// knowing the file's path.
			_Guid = Guid.NewGuid();
		}

		/// <summary>
		/// Creates a new share for dcc transfer using an existing guid
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="guid"></param>
		public Share(string filename, Guid guid)
		{
			_Filename = filename;
			// The caller's identifier is kept as given, so a share can keep the same identifier it
			// had before it was written out.
			_Guid = guid;
		}

		/// <summary>
		/// Creates a new share from an xml node
		/// </summary>
		/// <param name="xml"></param>
		public Share(System.Xml.XmlNode xml)
		{
		}

		/// <summary>
		/// Saves a share by writing its data to the specified xml writer
		/// </summary>
		/// <param name="xml"></param>
		public void Save(System.Xml.XmlWriter xml)
		{
			// Only attributes are written, so the caller must have opened the element first and
			// must close it afterwards.
			xml.WriteAttributeString("Filename", _Filename);
			xml.WriteAttributeString("Guid", _Guid.ToString());
		}
	}
}
