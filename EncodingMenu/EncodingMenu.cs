/*
 * Adds an "Encoding" submenu to the context menu of chat windows, so the user can pick the text
 * encoding used to send and to read messages in each window, restore the profile default, or save
 * the choice into a channel profile. Load fills the shared encodings list and subscribes to the
 * static context-menu event; Unload unsubscribes and empties the list. Each encoding menu item
 * carries its window and encoding in its Tag, and a click reaches Set through Encoder_Click or
 * Decoder_Click. Set then assigns that encoding to the window.
 */
using Boo.Lang.Runtime;

[System.Serializable]
public class EncodingMenu : LannoDor.BooPlugin {
    /// <summary>
    /// Filled by Load and read by AddEncodingItems each time a menu is built, so its order is the
    /// order of the menu items.
    /// </summary>
    protected System.Collections.ArrayList encodings;
    public EncodingMenu() {
        this.InitializeFields();
    }
    /// <summary>
    /// The type argument selects the target: 0 sets the window's MessageEncoder and 1 sets its
    /// MessageDecoder. Any error, including a Tag that does not hold a window and an encoding, is
    /// shown to the user in a message box rather than thrown.
    /// </summary>
    public void Set(object sender, object e, int type) {
        try {
            LannoDor.Forms.ChatWindow window;
            System.Text.Encoding encoding;
            // The menu item's Tag is an object[] of { chat window, encoding } built by AddEncodingItems;
            // the two MoveNext calls unpack it in that order, so swapping the array order would
            // cast the wrong element and fail.
            System.Collections.IEnumerator tagEnumerator = RuntimeServices.GetEnumerable(RuntimeServices.GetProperty(sender, "Tag")).GetEnumerator();
            window = (LannoDor.Forms.ChatWindow)RuntimeServices.MoveNext(tagEnumerator);
            encoding = (System.Text.Encoding)RuntimeServices.MoveNext(tagEnumerator);
            if (type == 0) {
                window.MessageEncoder = encoding;
            }
            else if (type == 1) {
                window.MessageDecoder = encoding;
            }
            else {
                throw new System.ApplicationException("Unknown Type / Internal Error");
            }
        }
        catch (System.Exception ex) {
            System.Windows.Forms.MessageBox.Show(null, ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }
    public void Encoder_Click(object sender, object e) {
        this.Set(sender, typeof(object), 0);
    }
    public void Decoder_Click(object sender, object e) {
        this.Set(sender, typeof(object), 1);
    }
    public void DefaultSettings_Click(object sender, object e) {
        // The Tag here is the chat window itself, set in WindowContextMenuCreated, so the window
        // reloads its own profile settings.
        RuntimeServices.Invoke(RuntimeServices.GetProperty(sender, "Tag"), "LoadProfileSettings", new object[0]);
    }
    public void Save_Click(object sender, object e) {
        try {
            LannoDor.Forms.ChatWindow window;
            // If the Tag is not a ChatWindow, window is null and the next line throws. The catch
            // below reports that in a message box.
            window = RuntimeServices.GetProperty(sender, "Tag") as LannoDor.Forms.ChatWindow;
            string network;
            network= window.Server.GetNetwork();
            LannoDor.Settings.Channel channelSettings;
            // A null result means this channel has no stored settings yet on this network, so a
            // new entry is made and added to the network's channel list before the values are
            // copied.
            channelSettings = LannoDor.Plugin.Profile.Channels.GetChannel(window.Target, network, true);
            if (channelSettings == null) {
                channelSettings = new LannoDor.Settings.Channel(window.Target);
                LannoDor.Settings.ChannelList list;
                list = LannoDor.Plugin.Profile.Channels.GetChannelList(network, true);
                list.AddChannel(channelSettings);
            }
            // The window's current encoder and decoder are copied into the profile entry, whether
            // that entry was found or newly created.
            channelSettings.MessageDecoder = window.MessageDecoder;
            channelSettings.MessageEncoder = window.MessageEncoder;
        }
        catch (System.Exception ex) {
            System.Windows.Forms.MessageBox.Show(ex.Message, LannoDor._L.Get("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }
    public void WindowContextMenuCreated(object sender, LannoDor.Forms.ContextMenuCreatedEventArgs e) {
        {
            try {
                LannoDor.Forms.ChatWindow window;
                window = e.Window as LannoDor.Forms.ChatWindow;
                // Only chat windows have encoders and decoders, so the menu is left unchanged for
                // any other window.
                if (window == null) {
                    return;
                }
                System.Windows.Forms.ToolStripMenuItem encodingMenu;
                encodingMenu = e.Tools.DropDownItems.Add("Encoding") as System.Windows.Forms.ToolStripMenuItem;
                System.Windows.Forms.ToolStripMenuItem profileMenu;
                profileMenu = (System.Windows.Forms.ToolStripMenuItem)encodingMenu.DropDownItems.Add("Profile Default");
                profileMenu.Tag = window;
                profileMenu.Click += CompilerGenerated.ClickCallableAdaptor.Adapt(new CompilerGenerated.ClickCallable(DefaultSettings_Click));
                encodingMenu.DropDownItems.Add("-");
                System.Windows.Forms.ToolStripMenuItem encoder;
                encoder = encodingMenu.DropDownItems.Add("Encoder") as System.Windows.Forms.ToolStripMenuItem;
                System.Windows.Forms.ToolStripMenuItem decoder;
                decoder = encodingMenu.DropDownItems.Add("Decoder") as System.Windows.Forms.ToolStripMenuItem;
                // Both auto-detect items are disabled, so they only display state and cannot be
                // clicked. The profileMenu variable is reused here and below.
                profileMenu = (System.Windows.Forms.ToolStripMenuItem)decoder.DropDownItems.Add("AutoDetect UTF-8");
                profileMenu.Checked = window.AutoDetectUTF8;
                profileMenu.Enabled = false;
                profileMenu = (System.Windows.Forms.ToolStripMenuItem)decoder.DropDownItems.Add("AutoDetect UTF-7");
                profileMenu.Checked = false;
                profileMenu.Enabled = false;
                decoder.DropDownItems.Add("-");
                // Encoder and decoder items share the same encoding list but use different click
                // handlers, and each marks the window's current choice as checked.
                this.AddEncodingItems(encoder, CompilerGenerated.ClickCallableAdaptor.Adapt(new CompilerGenerated.ClickCallable(Encoder_Click)), window.MessageEncoder, window);
                this.AddEncodingItems(decoder, CompilerGenerated.ClickCallableAdaptor.Adapt(new CompilerGenerated.ClickCallable(Decoder_Click)), window.MessageDecoder, window);
                // Saving needs a channel entry in the profile, so the "Save To Profile" item is
                // added only for channel windows.
                if (window.IsChannel) {
                    encodingMenu.DropDownItems.Add("-");
                    profileMenu = (System.Windows.Forms.ToolStripMenuItem)encodingMenu.DropDownItems.Add("Save To Profile");
                    profileMenu.Tag = window;
                    profileMenu.Click += CompilerGenerated.ClickCallableAdaptor.Adapt(new CompilerGenerated.ClickCallable(Save_Click));
                }
            }
            catch (System.Exception ex) {
                this.Trace(ex);
            }
        }
    }
    /// <summary>
    /// Adds one item for each loaded encoding, labelled with its EncodingName. If the list is
    /// empty, the submenu keeps only the items already added.
    /// </summary>
    public void AddEncodingItems(object menu, System.EventHandler onClick, object @default, object chat) {
        System.Collections.IEnumerator encodingEnumerator;
        encodingEnumerator = encodings.GetEnumerator();
        while (encodingEnumerator.MoveNext()) {
            object encoding;
            encoding = encodingEnumerator.Current;
            System.Windows.Forms.ToolStripMenuItem encoderMenu;
            encoderMenu = RuntimeServices.Invoke(RuntimeServices.GetProperty(menu, "DropDownItems"), "Add", new object[] {RuntimeServices.GetProperty(encoding, "EncodingName")}) as System.Windows.Forms.ToolStripMenuItem;
            // The order {chat, encoding} must match the order in which Set unpacks the Tag.
            encoderMenu.Tag = new object[] { chat, encoding };
            encoderMenu.Click += onClick;
            // For example, when the window's MessageEncoder equals Encoding.UTF8, only the UTF-8
            // item is checked.
            if (RuntimeServices.EqualityOperator(encoding, @default)) {
                encoderMenu.Checked = true;
            }
        }
    }
    public override void Load() {
        try {
            encodings.Add(System.Text.Encoding.UTF8);
            // All four additions are in one try block. If the "latin1" lookup throws, the list
            // keeps only UTF-8 and the rest are skipped, but the event subscription below still
            // runs because it is outside the try.
            encodings.Add(System.Text.Encoding.GetEncoding("latin1"));
            encodings.Add(System.Text.Encoding.ASCII);
            encodings.Add(System.Text.Encoding.UTF7);
        }
        catch (System.Exception ex) {
            this.Trace(ex);
        }
        LannoDor.Forms.BaseWindow.WindowContextMenuCreated += new LannoDor.Forms.ContextMenuCreatedEventHandler(WindowContextMenuCreated);
    }
    public override void Unload() {
        this.UnregisterAllCmds();
        // This removes the handler added in Load, so menus built after unloading no longer get the
        // Encoding submenu.
        LannoDor.Forms.BaseWindow.WindowContextMenuCreated -= new LannoDor.Forms.ContextMenuCreatedEventHandler(WindowContextMenuCreated);
        encodings.Clear();
    }
    internal void InitializeFields() {
        encodings = new System.Collections.ArrayList();
    }
}
/// <summary>
/// Static helpers that start a ClickCallable asynchronously, passing null for any argument that is
/// not given.
/// </summary>
public sealed class CompilerGeneratedExtensions {
    private CompilerGeneratedExtensions() {
    }
    [Boo.Lang.ExtensionAttribute()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.ClickCallable self, object sender, object e, System.AsyncCallback callback) {
        return self.BeginInvoke(sender, e, callback, null);
    }
    [Boo.Lang.ExtensionAttribute()]
    public static System.IAsyncResult BeginInvoke(CompilerGenerated.ClickCallable self, object sender, object e) {
        return self.BeginInvoke(sender, e, null, null);
    }
}
namespace CompilerGenerated {
    /// <summary>
    /// Wraps a ClickCallable in a System.EventHandler so it can be attached to a menu item's Click
    /// event. Each Adapt call creates a separate adaptor.
    /// </summary>
    [System.Serializable()]
    internal sealed class ClickCallableAdaptor {
        protected ClickCallable callable;
        public ClickCallableAdaptor(ClickCallable source) {
            callable = source;
        }
        public void Invoke(object sender, System.EventArgs e) {
            callable(sender, e);
        }
        public static System.EventHandler Adapt(ClickCallable source) {
            return new System.EventHandler(new ClickCallableAdaptor(source).Invoke);
        }
    }
}
