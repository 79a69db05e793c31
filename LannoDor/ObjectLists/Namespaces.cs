// Namespaces that files import although no type is taken from them.
namespace LannoDor.ObjectLists { }
namespace LannoDor.SupportClasses { }
