/*
 * Message box button and result codes, where combined buttons are bitwise ORs of single ones.
 */
namespace EvriVia.PureHelpers
{
	public enum MessageBoxButton
	{
		None = 0,
		OK = 1,
		Cancel = 2,
		OKCancel = 3,
		Yes = 4,
		No = 8,
		YesNo = 12,

	}
	public enum MessageBoxResult
	{
		None = 0,
		OK = 1,
		Cancel = 2,
		Yes = 6,
		No = 7,
	}

}
