// Stand-in for Microsoft.Xna.Framework.Net.NetworkSessionType (Xbox-only XNA 4.0): the kind of
// network session, kept by the test settings (no networking is done).
namespace Microsoft.Xna.Framework.Net
{
	public enum NetworkSessionType
	{
		Local = 0,
		SystemLink = 1,
		PlayerMatch = 2,
		Ranked = 3
	}
}
