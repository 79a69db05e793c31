// Namespaces that ChatWindow.cs and ChannelWindow.cs import although no type is taken from them.
namespace LannoDor.Plugins { }
namespace LannoDor.Scripting { }
