/*
 * Tags a vector's components as RGB or XYZ.
 */
namespace EvriVia.PureHelpers
{
	public enum VectorType
	{
		RGB = 0,
		XYZ = 1,
	}

}
