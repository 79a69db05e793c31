using System;
using System.Linq;
using Regex = System.Text.RegularExpressions.Regex;
using System.Xml;
using LannoDor.Settings;
using Welsabex.Scripting;
using Xunit;

namespace LannoDor.Tests.SettingsLayer
{
    public class SettingsModelTests
    {
        static XmlNode Xml(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Wraps what save writes in a root element and parses it back, so the XmlNode constructors
        /// can load it.
        /// </summary>
        static XmlNode Saved(string name, Action<XmlWriter> save)
        {
            var sw = new System.IO.StringWriter();
            using (XmlWriter w = XmlWriter.Create(sw))
            {
                w.WriteStartElement(name);
                save(w);
                w.WriteEndElement();
            }
            return Xml(sw.ToString());
        }

        [Fact]
        public void HighlightListMatchesOwnNickAndChannelRule()
        {
            var list = new HighlightList();
            list.Add(new Highlight(new[] { "deploy" }, new[] { "#ops" }, new[] { "Work" }));
            // "me" and "escape" are exported for the list's rules. The own nick matches even
            // though only the deploy rule was added.
            var xs = new XScript();
            xs.Export("me", "Bob");
            xs.Export("escape", null, new Func<string, string>(Regex.Escape));

            Assert.Single(list.GetHighlights("Work", "#chat", "hi Bob, there?", xs));
            Assert.Single(list.GetHighlights("Work", "#ops", "deploy done", xs));
            // "Other" is not among the rule's networks.
            Assert.Empty(list.GetHighlights("Other", "#ops", "deploy done", xs));
            Assert.Empty(list.GetHighlights("Work", "#chat", "hi Alice", xs));
        }

        [Fact]
        public void HighlightOnSeveralChannelsIsSavedOnce()
        {
            var list = new HighlightList();
            // Clear drops entries a new list starts with, such as the own-nick one, so Single
            // counts only the highlight added.
            list.Clear();
            list.Add(new Highlight(new[] { "x" }, new[] { "#a", "#b" }, new[] { "n1", "n2" }));
            // One highlight covering two channels and two networks is saved as one entry, not
            // four.
            Assert.Single(new HighlightList(Saved("Highlights", list.Save)).GetAll());
        }

        [Fact]
        public void BadEntriesAreSkipped()
        {
            // Replacing every 0 in Guid.Empty gives a fixed, non-empty Guid. A server without
            // Address is skipped, and a favorite naming an unknown server is dropped.
            var servers = new ServerList(Xml(
                "<Servers><Server Name='Ok' Category='C' Address='127.0.0.1' Guid='" + Guid.Empty.ToString().Replace('0', '1') + "' />" +
                "<Server Name='NoAddress' Category='C' />" +
                "<Favorite Name='Lost' Server='" + Guid.NewGuid() + "' /></Servers>"));
            Assert.Equal("Ok", servers.GetAllServers().Single().Name);
            Assert.Empty(servers.GetFavorites());

            // A channel without Name is skipped. The nested, unnamed ChannelList adds nothing to
            // Values.
            var channels = new ChannelList(Xml("<ChannelList Name='Channels'><Channel Key='x' /><Channel Name='#ok' /><ChannelList /></ChannelList>"));
            Assert.Equal("#ok", channels.GetAllChannels().Single().Name);
            Assert.Empty(channels.Values);
        }

        [Fact]
        public void PasswordRoundTripIsKeyed()
        {
            var server = new Server("S", "C", "127.0.0.1", 6667, false, "p@ss word");
            XmlNode root = Saved("Server", server.Save);
            // The password never appears in the saved XML as entered.
            Assert.DoesNotContain("p@ss", root.OuterXml);
            Assert.Equal("p@ss word", new Server(root).Password);

            string stored = Util.Encrypt("text", "key1");
            Assert.Equal("text", Util.Decrypt(stored, "key1"));
            // ThrowsAny accepts both outcomes of a wrong key: Decrypt throwing, or returning other
            // text so that Assert.Equal throws.
            Assert.ThrowsAny<Exception>(() => Assert.Equal("text", Util.Decrypt(stored, "key2")));
        }

        [Fact]
        public void EditedContactKeepsGroupsAndHostmaskLookupFindsIt()
        {
            var mgr = new GroupMgr();
            User carol = mgr.CreateUser("Carol", "Net", @"carol!.*@example\.org");
            var group = new Group(null, "Team", Guid.NewGuid());
            group.AddUser(carol);
            mgr.AddGroup(group, false);
            // Adding a group whose Guid is already present returns false.
            Assert.False(mgr.AddGroup(new Group(null, "Again", group.Guid), true));

            // The network matches regardless of case, and the hostmask is matched against the
            // contact's pattern.
            Assert.Same(carol, mgr.GetUserByHostmask("NET", "Carol!c@example.org").Single());
            Assert.Empty(mgr.GetUserByHostmask("Net", "dave!d@example.org"));

            // the options page removes the old contact and adds the edited copy under the same Guid
            var edited = Activator.CreateInstance(typeof(User), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                new object[] { null, "Carol2", "Net", @"carol!.*", "", false }, null) as User;
            edited.Guid = carol.Guid;
            // Group membership follows the Guid: removing the user empties the group, and adding
            // the copy with the same Guid puts it back.
            mgr.RemoveUser(carol.Guid);
            Assert.Empty(group.Users);
            mgr.AddUser(edited);
            Assert.Same(edited, group.Users.Single());
            Assert.True(edited.IsMemberOf(group));
            Assert.Same(edited, mgr.GetUserByHostmask("Net", "carol!x@y").Single());

            // to a network with no contacts yet, then to another manager; no description
            edited.Network = "Other";
            Assert.Same(edited, mgr.GetUserByName("Other", "Carol2"));
            // Adding the user to another manager takes it out of this one.
            new GroupMgr().AddUser(edited);
            Assert.Empty(mgr.GetUsers());
            edited.Description = null;
            // A null description leaves the attribute out of the saved XML.
            Assert.Null(Saved("User", edited.Save).Attributes["Description"]);
        }
    }
}
