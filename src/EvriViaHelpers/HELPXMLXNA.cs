/*
 * Reads Vector3 values from XML in two shapes. One shape is three child elements named R/G/B or
 * X/Y/Z. The other is a single element whose text is comma-separated numbers. GetVectorOrEnum
 * tries the text form first and falls back to reading the same element as an enum, so one XML
 * field can hold either a vector or a named choice.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public static class HELPXMLXNA
	{
		/// <summary>
		/// Element names for the result's X, Y and Z components, in that order.
		/// </summary>
		private static string[] colorComponents = new string[] { "R", "G", "B" };
		private static string[] vectorComponents = new string[] { "X", "Y", "Z" };
		
		public static Vector3 GetVector3(XContainer root, string szElementName, VectorType vType)
		{
			return GetVector3(root, szElementName, vType == VectorType.RGB);
		}
		
		public static Vector3 GetVector3(XContainer root, string szElementName, bool bIsColorOrVector)
		{
			// True selects the R, G and B child names and false selects X, Y and Z; the VectorType
			// overload passes true only for RGB.
			string[] szComponents = bIsColorOrVector ? colorComponents : vectorComponents;
			XElement element = root.Element(szElementName);
			// A missing element yields the zero vector. A present element needs all three
			// children, because the explicit float conversion of a null XElement throws.
			if (element == null)
				return Vector3.Zero;
			
			return new Vector3()
					{  X = (float)element.Element(szComponents[0]),
					   Y = (float)element.Element(szComponents[1]),
					   Z = (float)element.Element(szComponents[2]) };
		}
		
		public static bool TryGetVector3FromString(XContainer e, string szElementName, bool bAssertOnFail, out Vector3 p_v)
		{
			// Expects text such as "1,2,3"; a missing element reads as empty text and fails.
			string sz = (string)(e.Element(szElementName)) ?? string.Empty;
			// Exactly three parts are required, so "1,2" and "1,2,3,4" both fail.
			string[] parts = sz.Split(new char[] { ',' });
			bool bSuccess = false;
			float[] value = new float[3];
			if (parts.Length == 3)
			{
				bSuccess = true;
				for (int k = 0; k < 3; k++)
				{
					// The comma parts the numbers, so the decimal separator is always the dot,
					// whatever the machine's culture.
					bSuccess = Single.TryParse(parts[k], CultureInfo.InvariantCulture, out value[k]);
					// Parsing stops at the first part that is not a number, leaving bSuccess
					// false.
					if (!bSuccess)
						break;
				}
			}
			
			if (bSuccess)
			{
				p_v = new Vector3(value[0], value[1], value[2]);
				return true;
			}
			else
			{
				// On any failure the out vector is set to zero before returning false.
				p_v = Vector3.Zero;
				
				bool bAssertExpectedString = HELPGENERIC.StringsAreIdenticalI(sz, "EmitterPosition");
				
				return false;
			}
		}
		
		public static void GetVectorOrEnum<T>(XContainer e, string szElementName, out Vector3 p_v, out T p_type)
		{
			Vector3 v;
			// Text that parses as three numbers sets the vector and leaves the enum at its
			// default. Otherwise the vector is zero and the enum is read from the same element,
			// falling back to default(T).
			if (!TryGetVector3FromString(e, szElementName, false, out v))
			{
				p_v = Vector3.Zero;
				p_type = HELPXML.GetEnum<T>(e, szElementName, false, default(T));
			}
			else
			{
				p_type = default(T);
				p_v = v;
			}
			
		}

	}
}
