// Stand-in for Microsoft.Xna.Framework.GamerServices.MessageBoxIcon (Xbox-only XNA 4.0): the icon
// of a Guide message box (only the value the code uses).
namespace Microsoft.Xna.Framework.GamerServices
{
	public enum MessageBoxIcon
	{
		None = 0
	}
}
