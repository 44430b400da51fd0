// Namespaces that other parts import but take nothing from. A namespace exists in an assembly
// only through a type, so each holds one empty internal class.
namespace Evberen.Utility.Auth { internal class NamespaceHome { } }
namespace Evberen.Utility.Crypt { internal class NamespaceHome { } }
namespace Evberen.Utility.CustomizeRegistry { internal class NamespaceHome { } }
namespace Evberen.Utility.Design.Designable { internal class NamespaceHome { } }
namespace Evberen.Utility.Helper { internal class NamespaceHome { } }
namespace Evberen.Utility.Network { internal class NamespaceHome { } }
namespace Evberen.Utility.Render { internal class NamespaceHome { } }
namespace Evberen.Utility.Shell { internal class NamespaceHome { } }
namespace Evberen.Utility.Sys { internal class NamespaceHome { } }
namespace Evberen.Utility.Text { internal class NamespaceHome { } }
namespace Evberen.Utility.Threading { internal class NamespaceHome { } }
namespace Evberen.Utility.UpdateData { internal class NamespaceHome { } }
namespace Evberen.Utility.Xml { internal class NamespaceHome { } }
