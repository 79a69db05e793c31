using System;
using System.IO;
using System.Linq;
using System.Text;
using LannoDor.Settings;
using Xunit;

namespace LannoDor.Tests.SettingsLayer
{
    /// <summary>
    /// Points the static Profile.DataFolder at a fresh folder, then restores it and deletes the
    /// folder on Dispose. Anything else running at the same time sees the changed folder too.
    /// </summary>
    public sealed class TempDataFolder : IDisposable
    {
        /// <summary>
        /// Initialised before the constructor changes the folder, so it holds the previous value.
        /// </summary>
        readonly string m_old = Profile.DataFolder;
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lannodor-" + Guid.NewGuid().ToString("N"));

        public TempDataFolder()
        {
            Directory.CreateDirectory(Path);
            Profile.DataFolder = Path;
        }

        public void Dispose()
        {
            Profile.DataFolder = m_old;
            Directory.Delete(Path, true);
        }
    }

    [Collection("MainForm")]
    public class ProfileTests
    {
        [Fact]
        public void FirstStartGivesCallersDefaultsAndCorePlugin()
        {
            using (new TempDataFolder())
            {
                // A new name in an empty folder is a first start, with no saved file.
                var profile = new Profile("Fresh");
                bool loaded = false;
                profile.ProfileLoaded += delegate { loaded = true; };
                profile.Load();
                Assert.True(loaded);
                // Settings that were never set return the caller's default.
                Assert.Equal(512, profile.GetInt("IrcTextBox.MaxLines", 512));
                Assert.True(profile.GetBool("Links.Enable", true));
                // An unset string array comes back empty, not null.
                Assert.Empty(profile.GetStringArray("QuitMessages"));
                Assert.True(profile.IsPluginAdded("Core"));
                Assert.Equal("Default", profile.Identities.DefaultIdentity.Name);
                Assert.NotNull(profile.Theme.GetLineStyle("ChannelMessage"));
            }
        }

        [Fact]
        public void ProfileSavedAndLoadedBack()
        {
            using (new TempDataFolder())
            {
                var profile = new Profile("Test");
                profile.SetString("IrcTextBox.MaxLines", 100);
                profile.SetString("Links.IrcUri.Enable", false);
                profile.SetString("TimeFormat", "\u0002HH:mm:ss\u000f");
                profile.SetStringList("Slaps", new[] { "Trout=/me slaps \u0003" + "4$0" });

                // Two ports, a password and the network name "HomeNet", which the channel and
                // highlight below are keyed by.
                var server = new Server("Local", "Home", "127.0.0.1", new[] { 6667, 6697 }, false, "secret", "HomeNet");
                server.MessageEncoder = Encoding.UTF8;
                profile.Servers.AddServer(server);
                profile.Servers.AddFavorite("Fav", server, "Bob", true);

                var bob = new Identity("Bob");
                bob.Nicknames = new[] { "bob", "bob_" };
                profile.Identities.Add(bob);

                var channel = new Channel("#test", "a channel", "key1") { AutoJoin = true };
                profile.Channels.AddChannel(channel, "HomeNet");
                profile.Highlights.Add(new Highlight(new[] { "alarm" }, new[] { "#test" }));

                User alice = profile.GroupMgr.CreateUser("Alice", "HomeNet", @"alice!.*@.*");
                var friends = new Group(null, "Friends", Guid.NewGuid());
                friends.Options.Add(GroupOptions.IsFriend, "True");
                friends.AddUser(alice);
                profile.GroupMgr.AddGroup(friends, false);

                profile.KeyBindings.Bindings.Add(new KeyBinding { Name = "Next", Command = "/NextDocument", Modifiers = AppHotKeyModifiers.ControlShift, Enabled = true });
                // Clearing first leaves exactly Core and SlapReply, which is what the count of 2
                // below depends on.
                profile.ClearPlugins();
                profile.AddPlugin("Core");
                profile.AddPlugin("SlapReply");
                profile.Save();

                var back = new Profile("Test");
                back.Load();
                Assert.Equal(100, back.GetInt("IrcTextBox.MaxLines", 512));
                Assert.False(back.GetBool("Links.IrcUri.Enable", true));
                Assert.Equal("\u0002HH:mm:ss\u000f", back.GetString("TimeFormat", "HH:mm"));
                Assert.Equal("Trout=/me slaps \u0003" + "4$0", back.GetStringList("Slaps").Single());

                Server s = back.Servers.GetServer(server.Guid);
                Assert.Equal("secret", s.Password);
                // Compared by BodyName because the loaded encoder need not be the same instance.
                Assert.Equal(Encoding.UTF8.BodyName, s.MessageEncoder.BodyName);
                Assert.Equal(new[] { 6667, 6697 }, s.Ports);
                FavoriteServer fav = back.Servers.GetFavorites().Single();
                // The favorite is resolved to the very Server object the list holds, by its Guid.
                Assert.Same(s, fav.Server);
                Assert.Equal("Bob", fav.Identity);
                Assert.True(fav.AutoConnect);

                Assert.Equal(new[] { "bob", "bob_" }, back.Identities.GetIdentity("Bob").Nicknames);
                // Channel and network names are looked up regardless of case.
                Channel ch = back.Channels.GetChannel("#TEST", "homenet");
                Assert.Equal("key1", ch.Key);
                Assert.True(ch.AutoJoin);
                // "fire alarm" contains the word "alarm", so the highlight matches on #test in
                // HomeNet.
                Assert.Single(back.Highlights.GetHighlights("HomeNet", "#test", "fire alarm", null));

                Group g = back.GroupMgr.GetGroups().Single();
                Assert.Equal("True", g.GetOption(GroupOptions.IsFriend));
                User a = g.Users.Single();
                Assert.Equal("Alice", a.Name);
                Assert.True(a.IsMemberOf(g));

                KeyBinding kb = back.KeyBindings.Bindings.Single();
                Assert.Equal("/NextDocument", kb.Command);
                Assert.Equal(AppHotKeyModifiers.ControlShift, kb.Modifiers);
                // Plug-in names are matched regardless of case.
                Assert.True(back.IsPluginAdded("slapreply"));
                Assert.Equal(2, back.GetPlugins().Length);
            }
        }
    }
}
