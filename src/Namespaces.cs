// Namespaces of the project's own that some files import and use nothing from.
namespace Attributes { }
namespace KeyboardSports.Utils { }
namespace KeyboardSports.Players { }
