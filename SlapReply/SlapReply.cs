/// <summary>
/// Replies to IRC channel actions in which someone slaps the client's own nickname with an item,
/// whether phrased in English or Swedish. Load and Unload register and remove OnServerAdded and
/// OnServerRemoved with the server manager. Those handlers attach ChannelAction to each server's
/// IRC client and keep the server windows in the servers list. For each matching slap,
/// ChannelAction pulls out the item name and raises a per-item counter stored in the user's
/// profile. It then sends an action back to the same channel saying the item was taken away.
/// </summary>
[System.Serializable()]
public class SlapReply : LannoDor.BooPlugin
{
    /// <summary>
    /// Holds the server windows whose clients currently have ChannelAction attached; filled and
    /// emptied by OnServerAdded and OnServerRemoved.
    /// </summary>
    protected System.Collections.ArrayList servers;
    public void ChannelAction(object sender, LannoDor.ChannelActionEventArgs e)
    {
        // The action is lowercased for matching only; the item text is later cut from the original
        // e.Action, so its casing is kept.
        string action = e.Action.ToLower();
        LannoDor.Settings.Profile profile = LannoDor.MainForm.Instance.Profile;
        // The trailing space requires the nickname to be a whole word followed by more text, so a
        // bare "slaps nick" at the end of the action does not match.
        if (action.IndexOf(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("slaps ", e.Data.IrcClient.Nickname.ToLower()), " ")) >= 0)
        {
            // In each language list, index 0 is the word that introduces the item and the rest are
            // articles to strip; the articles carry a trailing space so they only match as whole
            // words.
            Boo.Lang.List englishWords = new Boo.Lang.List(new object[]
            {
                "with",
                "a ",
                "an ",
                "some "
            }, true);
            Boo.Lang.List swedishWords = new Boo.Lang.List(new object[]
            {
                "med",
                "en ",
                "ett ",
                "några "
            }, true);
            Boo.Lang.List languages = new Boo.Lang.List(new object[]
            {
                englishWords,
                swedishWords
            }, true);
            System.Collections.IEnumerator languageEnumerator = languages.GetEnumerator();
            while (languageEnumerator.MoveNext())
            {
                object words = languageEnumerator.Current;
                object withWord = Boo.Lang.Runtime.RuntimeServices.GetSlice(words, "", (new object[]
                {
                    0
                }));
                int withIndex = action.IndexOf((string)withWord);
                if (withIndex > -1)
                {
                    // Takes everything after the first match of the with-word and trims it, e.g.
                    // "slaps Bot around a bit with a large trout" gives "a large trout".
                    string item = (e.Action.Substring(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", withIndex, Boo.Lang.Runtime.RuntimeServices.GetProperty(withWord, "Length"))))).Trim();
                    string[] itemWords = System.Text.RegularExpressions.Regex.Split(item, " ");
                    // Items of more than four words are skipped, and the next language is tried
                    // instead.
                    if (itemWords.Length > 4)
                    {
                        continue;
                    }
                    // Walks indices 1 to Count-1, so only the articles are tested; the first
                    // article that matches is stripped, e.g. "a large trout" becomes "large
                    // trout".
                    int position = 1;
                    int count = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetProperty(words, "Count"));
                    int step = 1;
                    if (count < position)
                    {
                        step = -1;
                    }
                    while (position != count)
                    {
                        int current = position;
                        position += step;
                        object article = Boo.Lang.Runtime.RuntimeServices.GetSlice(words, "", (new object[]
                        {
                            current
                        }));
                        if (item.StartsWith((string)article))
                        {
                            item = (item.Substring(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetProperty(article, "Length")))).Trim();
                            break;
                        }
                    }
                    string owner = e.Who;
                    // A nick already ending in "s" is used as is, so "Chris" stays "Chris", while
                    // "Bob" becomes "Bob's".
                    if (!owner.EndsWith("s"))
                    {
                        owner = Boo.Lang.Runtime.RuntimeServices.op_Addition(owner, "'s");
                    }
                    // Spaces are removed and the key is lowercased, so "Large Trout" and
                    // "largetrout" share one counter, e.g. "Scripts.SlapReply.largetrout".
                    string settingKey = Boo.Lang.Runtime.RuntimeServices.op_Addition("Scripts.SlapReply.", item.ToLower().Replace(" ", ""));
                    // The count is read as an int and written back as a string; checked makes an
                    // overflow throw instead of wrapping.
                    int savedCount = checked(profile.GetInt(settingKey, 0) + 1);
                    profile.SetString(settingKey, System.Convert.ToString(savedCount));
                    string reply = Boo.Lang.Runtime.RuntimeServices.op_Addition(((Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("takes the ", item), " out of "), owner)) + " hands and puts it back where it belongs."), ((Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(" (", item), "\'s saved: "), savedCount)) + ")"));
                    if (reply.Length > 0)
                    {
                        LannoDor.Forms.ServerWindow serverWindow = (LannoDor.Forms.ServerWindow)e.Data.IrcClient.Tag;
                        LannoDor.Forms.ChannelWindow channelWindow = serverWindow.GetChannelWindow(e.Channel);
                        if (channelWindow != null)
                        {
                            channelWindow.Server.IrcClient.SendAction(e.Channel, reply);
                        }
                        // After a reply is built the loop stops, so one action gets at most one
                        // reply even if several languages would match.
                        break;
                    }
                }
            }
        }
    }

    public void OnServerAdded(object sender, LannoDor.Forms.ServerWindow server)
    {
        server.IrcClient.ChannelAction += new LannoDor.ChannelActionEventHandler(ChannelAction);
        servers.Add(server);
    }

    public void OnServerRemoved(object sender, LannoDor.Forms.ServerWindow server)
    {
        // Delegate removal matches on target and method, so a new delegate instance detaches the
        // handler added earlier.
        server.IrcClient.ChannelAction -= new LannoDor.ChannelActionEventHandler(ChannelAction);
        servers.Remove(server);
    }

    public override void Load()
    {
        LannoDor.ServerMgr.Instance.AddServerEvents(new LannoDor.ServerEventHandler(OnServerAdded), new LannoDor.ServerEventHandler(OnServerRemoved), true);
    }

    public override void Unload()
    {
        LannoDor.ServerMgr.Instance.RemoveServerEvents(new LannoDor.ServerEventHandler(OnServerAdded), new LannoDor.ServerEventHandler(OnServerRemoved), true);
    }

    public SlapReply()
    {
        SlapReply.InitializeFields(this);
    }

    internal static void InitializeFields(SlapReply self)
    {
        self.servers = new System.Collections.ArrayList();
    }
}
