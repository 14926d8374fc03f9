// Stand-ins for the namespaces Unity.Profiling and UnityEngineInternal, which the game only imports.
namespace Unity.Profiling
{
	public struct ProfilerMarker { }
}

namespace UnityEngineInternal
{
	public enum TypeInferenceRules { TypeReferencedByFirstArgument }
}
