// Namespaces of the game named by LoginUI.cs's using lines whose classes are not in this client yet.
namespace Games.Global { internal static class Marker { } }
namespace UI.Logic { internal static class Marker { } }
namespace Networks { internal static class Marker { } }
namespace Assets.Scripts.Common.Combat { internal static class Marker { } }
namespace Assets.Scripts.Utility { internal static class Marker { } }
namespace Games.GamePlay { internal static class Marker { } }
namespace Utility { internal static class Marker { } }
namespace DBDataStruct { internal static class Marker { } }
namespace CLIENT { internal static class Marker { } }
namespace Games.Boss { internal static class Marker { } }
namespace Games.EliteBoss { internal static class Marker { } }
namespace RedDot { internal static class Marker { } }
