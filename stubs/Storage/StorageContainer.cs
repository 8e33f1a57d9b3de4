// Stand-in for Microsoft.Xna.Framework.Storage.StorageContainer (Xbox-only XNA 4.0): an open save
// folder. The code only names it in signatures (HELPSTORAGE), so it has no members.
namespace Microsoft.Xna.Framework.Storage
{
	public sealed class StorageContainer
	{
	}
}
