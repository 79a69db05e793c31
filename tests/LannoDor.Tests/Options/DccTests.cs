using System;
using System.IO;
using System.Linq;
using System.Net;
using LannoDor.Forms;
using LannoDor.Net;
using LannoDor.Tests.App;
using Xunit;

namespace LannoDor.Tests.Options
{
	/// <summary>
	/// DCC between two server windows of the running program on the test ngircd; the offers are
	/// accepted as the Direct connection options say, on 127.0.0.1.
	/// </summary>
	[Collection("MainForm")]
	public class DccTests : IDisposable
	{
		readonly MainFormFixture f;
		readonly string aNick = MainFormFixture.Unique("dcca"), bNick = MainFormFixture.Unique("dccb");
		readonly ServerWindow a, b;

		public DccTests(MainFormFixture fixture)
		{
			f = fixture;
			f.Ui(delegate
			{
				// The offers carry the bound address, so both ends meet on loopback.
				f.Form.Profile.SetString("Net.UseCustomBindToIP", true);
				f.Form.Profile.SetString("Net.CustomBindToIP", "127.0.0.1");
			});
			a = f.Connect(aNick);
			b = f.Connect(bNick);
		}

		public void Dispose()
		{
			f.Ui(delegate
			{
				a.Close(true);
				b.Close(true);
				// The collection shares one profile, so every switch these tests turn on is turned
				// off again.
				foreach (string key in new[] { "Net.UseCustomBindToIP", "DCC.Chat.AutoAccept", "DCC.FileTransfers.AutoAccept", "DCC.FileTransfers.AutoAcceptOnlyFriends" })
					f.Form.Profile.SetString(key, false);
			});
		}

		[Fact]
		public void OfferedAddressIsAnUnsignedNumberThatParsesBack()
		{
			string number = f.Ui(() => Helper.IpToString(IPAddress.Parse("192.168.1.2")));
			Assert.Equal("3232235778", number);
			Assert.Equal(new IPEndPoint(IPAddress.Parse("192.168.1.2"), 5000), Helper.GetEndPoint(number, "5000"));
		}

		[Fact]
		public void OfferedFileNameStaysInTheChosenFolder()
		{
			// Drive colons, path separators and stream colons all become underscores, and ".."
			// gets a leading underscore, so no offered name can point outside the folder.
			Assert.Equal("C__notes.txt", Helper.MakeSafeFileName("C:\\notes.txt"));
			Assert.Equal("notes.txt_data", Helper.MakeSafeFileName("notes.txt:data"));
			Assert.Equal("_..", Helper.MakeSafeFileName(".."));
		}

		[Fact]
		public void ChatOfferedFromOneEndIsJoinedByTheOther()
		{
			f.Ui(() => f.Form.Profile.SetString("DCC.Chat.AutoAccept", true));
			DccChatWindow chat = f.Ui(delegate
			{
				DccChatWindow window = new DccChatWindow(a, bNick);
				f.Form.ShowDocument(window);
				a.AddDccChatWindow(window);
				window.Listen();
				return window;
			});
			// The window appears on b only because DCC.Chat.AutoAccept took the offer.
			f.WaitFor(() => b.ChildWindows.OfType<DccChatWindow>().Any());
			DccChatWindow other = b.ChildWindows.OfType<DccChatWindow>().Single();
			Assert.Equal(aNick, other.Target);
			f.WaitFor(() => chat.TextBox.Text.Contains("Connected to"));
			f.Ui(() => chat.OnInput("hello over dcc"));
			f.WaitFor(() => other.TextBox.Text.Contains("hello over dcc"));
		}

		[Fact]
		public void FileSentOverDccIsSavedWhereTheFileTransfersPageSays()
		{
			string folder = Path.Combine(f.DataFolder, MainFormFixture.Unique("received"));
			Directory.CreateDirectory(folder);
			f.Ui(delegate
			{
				f.Form.Profile.SetString("DCC.FileTransfers.AutoAccept", true);
				f.Form.Profile.SetString("DCC.FileTransfers.AutoAcceptOnlyFriends", false);
				f.Form.Profile.SetString("DCC.FileTransfers.AutoAcceptPath", folder);
			});
			byte[] data = new byte[100000];
			// A fixed seed gives the same bytes on every run.
			new Random(9).NextBytes(data);
			string file = Path.Combine(f.DataFolder, "goose.bin");
			File.WriteAllBytes(file, data);

			FileTransferMgr.Instance.Add(new DccWriter(a.IrcClient, bNick, file));

			string received = Path.Combine(folder, "goose.bin");
			f.WaitFor(delegate
			{
				// The file can be missing or still being written while the transfer runs; both
				// give false and polling goes on.
				try
				{
					return File.ReadAllBytes(received).SequenceEqual(data);
				}
				catch (IOException)
				{
					return false;
				}
			});
		}
	}
}
