// Stand-in for namespaces that the scripts only name in `using` lines (the Prime31 plug-ins and parts
// of Unity that the scripts don't call). Compiled with the scripts so that those lines resolve.
namespace Prime31 { }
namespace UnityEngine.Events { }
namespace UnityEngine.Serialization { }
namespace UnityEngine.Networking { }
