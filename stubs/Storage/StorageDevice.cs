// Stand-in for Microsoft.Xna.Framework.Storage.StorageDevice (Xbox-only XNA 4.0): a save device.
// The code only names it in signatures (HELPSTORAGE), so it has no members.
namespace Microsoft.Xna.Framework.Storage
{
	public sealed class StorageDevice
	{
	}
}
