// Stand-in for the Unity engine: namespaces the scripts import without using any of their types.
namespace UnityEngine.UI
{
	internal sealed class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.EventSystems
{
	internal sealed class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Assertions
{
	internal sealed class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	internal sealed class NamespacePlaceholder
	{
	}
}
