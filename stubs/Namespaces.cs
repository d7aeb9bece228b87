// Stand-in for outside namespaces that the game imports but uses nothing from: DOTween,
// Yarn Spinner, NaughtyAttributes, I2 Localization, Pyro Particles, the render pipeline and
// post-processing namespaces, pstudio tweening and Beldevik services. A namespace needs a type
// in it to exist, so each holds one empty internal placeholder.

namespace DG.Tweening { internal static class NamespacePlaceholder { } }

namespace Yarn.Unity { internal static class NamespacePlaceholder { } }

namespace NaughtyAttributes { internal static class NamespacePlaceholder { } }

namespace I2.Loc { internal static class NamespacePlaceholder { } }

namespace DigitalRuby.PyroParticles { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Rendering { internal static class NamespacePlaceholder { } }

namespace UnityEngine.Rendering.PostProcessing { internal static class NamespacePlaceholder { } }

namespace pstudio.tweening { internal static class NamespacePlaceholder { } }

namespace Beldevik.Services { internal static class NamespacePlaceholder { } }
