// Stand-in for XInputDotNetPure (XInput gamepad wrapper): the game only names the namespace. Not the real library.
namespace XInputDotNetPure
{
	// A namespace with no type is not emitted, so this keeps the using lines compiling.
	internal static class NamespacePlaceholder
	{
	}
}
