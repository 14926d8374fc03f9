// Espacios de nombres importados con 'using' por algunos scripts; sus tipos viven en el espacio global.
// Cada uno necesita un tipo para existir fuera de esta compilacion.
namespace AssemblyCSharp { internal static class NsPlaceholder { } }
namespace MyStKeysRepo.Screens { internal static class NsPlaceholder { } }
namespace Lang_UiText { internal static class NsPlaceholder { } }
namespace DetectorPasesUtils { internal static class NsPlaceholder { } }
namespace CriptoFrontEnd { internal static class NsPlaceholder { } }
namespace CLUESV3 { internal static class NsPlaceholder { } }
namespace AvStKeysRepo.RagdollParams { internal static class NsPlaceholder { } }
namespace AppsDortezo { internal static class NsPlaceholder { } }
