/*
 * Reads typed values out of LINQ to XML trees, taking either a named child element or a named
 * attribute of an element. The int and string readers share ProcessMissingValueCase, which turns a
 * missing value into either the caller's default or an Exception, as chosen by FailAction. The
 * GetInt, GetIntAttribute, GetString and GetStringAttribute overloads that take bAssertFound map
 * true to Throw and false to Default before delegating. The bool readers parse text through
 * ConvertLowerCaseStringToBoolWithDefault. The float and enum readers return their fallback value
 * directly when the value is absent. All members are static and hold no state.
 */
using System.Xml.Linq;
using System;

namespace EvriVia.PureHelpers
{
    public class HELPXML
    {
        //parses xml.  if the element does not exist, the failAction controls what happens.  Default = return bDefaultValue

        public static bool GetBool(XContainer root, string szName, bool bAssertFound, bool bDefaultValue)
        {
            // Only a direct child with this name is looked at; if several exist, the first one is
            // used.
            XElement element = root.Element(szName);

            if (element == null)
            {
                return bDefaultValue;
            }

            // The string cast gives the element's full text content, including text inside nested
            // children.
            var strValue = (string)element;

            return ConvertLowerCaseStringToBoolWithDefault(strValue, bDefaultValue);
        }

        public static bool GetBoolAttribute(XElement root, string szName, bool bAssertFound, bool bDefaultValue)
        {
            // Casting a missing attribute to string yields null, which is how absence is detected
            // here.
            var strValue = (string)root.Attribute(szName);

            if (strValue == null)
            {
                return bDefaultValue;
            }

            return ConvertLowerCaseStringToBoolWithDefault(strValue, bDefaultValue);
        }

        public static bool ElementExists(XContainer root, string szName)
        {
            // Returns true even for an empty element, so this tells an absent element apart from a
            // blank one.
            return root.Element(szName) != null;
        }

        public static int GetInt(XContainer root, string szElementName)
        {
            // A missing element throws here, because failAction becomes Throw; the -1 default is
            // never returned.
            return GetInt(root, szElementName, true , -1);
        }

        public static int GetInt(XContainer root, string szElementName, bool bAssertFound, int iDefault)
        {
            var failAction = bAssertFound ? FailAction.Throw : FailAction.Default;

            return GetInt(root, szElementName, failAction, iDefault);
        }

        public static int GetInt(XContainer root, string szElementName, FailAction failAction, int iDefault)
        {
            int iReturn = int.MaxValue;

            XElement element = root.Element(szElementName);
            if (element == null)
            {
                // Under Throw this raises an Exception whose message includes the element name;
                // under Default it yields iDefault.
                iReturn = ProcessMissingValueCase(failAction, iDefault, IntegrityGuard.ad(123255719) + szElementName);
            }
            else
            {
                // The explicit XElement-to-int conversion parses the text under XML rules and
                // throws whatever failAction says. For example, <n>12</n> gives 12, while
                // <n>1.5</n> throws FormatException.
                iReturn = (int)element;
            }

            return iReturn;
        }

        // Same as above but for XML attribute

        public static int GetIntAttribute(XElement root, string szAttributeName, bool bAssertFound, int iDefault)
        {
            var failAction = bAssertFound ? FailAction.Throw : FailAction.Default;

            return GetIntAttribute(root, szAttributeName, failAction, iDefault);
        }

        public static int GetIntAttribute(XElement root, string szAttributeName, FailAction failAction, int iDefault)
        {
            int iReturn = int.MaxValue;

            // The string cast gives null when the attribute is absent.
            var attributeString = (string) root.Attribute(szAttributeName);
            if (attributeString == null)
            {
                iReturn = ProcessMissingValueCase(failAction, iDefault, IntegrityGuard.ad(123255800) + szAttributeName);
            }

            // Text that HELPGENERIC.TryParseStringToInt rejects goes through the same FailAction
            // handling, and the message carries the offending text.
            if (!HELPGENERIC.TryParseStringToInt(attributeString, out iReturn))
            {
                iReturn = ProcessMissingValueCase(failAction, iDefault, IntegrityGuard.ad(123255763) + attributeString + IntegrityGuard.ad(123255746));
            }

            return iReturn;
        }

        public static float GetFloat(XContainer root, string szElementName)
        {
            // A missing element makes this overload return float.NaN. Callers should test the
            // result with float.IsNaN, since NaN never equals itself.
            return GetFloat(root, szElementName, true, float.NaN);
        }

        // allow for a float return of NaN to signal that no value was read...

        public static float GetFloat(XContainer root, string szElementName, bool bAssertFound, float fAlternate)
        {
            XElement element = root.Element(szElementName);
            if (element == null)
            {
                return fAlternate;
            }

            // A body that is not a number throws FormatException here; it does not fall back to
            // fAlternate.
            return (float)element;
        }

        public static string GetString(XContainer root, string szElementName, bool bAssertFound)
        {
            var failAction = bAssertFound ? FailAction.Throw : FailAction.Default;

            return GetString( root, szElementName, failAction );
        }


        public static string GetString(XContainer root, string szElementName, FailAction failAction)
        {
            // A missing element gives null, while an empty element gives an empty string that is
            // returned as is.
            var szText = (string)root.Element(szElementName);

            if (szText == null)
            {
                // Under Default the passed null is returned, so callers must handle a null result.
                szText = ProcessMissingValueCase(failAction, null, IntegrityGuard.ad(123255800) + szElementName);
            }

            return szText;
        }


        public static string GetStringAttribute(XElement root, string szAttributeName, bool bAssertFound)
        {
            var failAction = bAssertFound ? FailAction.Throw : FailAction.Default;

            return GetStringAttribute(root, szAttributeName, failAction);
        }


        public static string GetStringAttribute(XElement root, string szAttributeName, FailAction failAction)
        {
            // As with elements, null here means the attribute is absent; a present but empty
            // attribute is returned unchanged.
            var szText = (string)root.Attribute(szAttributeName);

            if (szText == null)
            {
                szText = ProcessMissingValueCase(failAction, null, IntegrityGuard.ad(123255800) + szAttributeName);
            }

            return szText;
        }


        public static T GetEnum<T>( XContainer root, string szElementName)
        {
            // default(T) is the fallback, which for an enum type is its zero value.
            return GetEnum<T>(root, szElementName, true, default(T));
        }


        public static T GetEnum<T>( XContainer root, string szElementName, bool bAssertFound, T Alternate)
        {
            var szValue = (string)root.Element(szElementName);
            // Both an absent element and an empty one return Alternate, so no parsing is tried on
            // blank input.
            if (HELPGENERIC.IsEmptyOrNull(szValue))
            {
                return Alternate;
            }

            return HELPGENERIC.EnumFromString<T>(szValue, true);
        }

        // XML boolean parsing helper
        
        private static bool ConvertLowerCaseStringToBoolWithDefault(string stringValue, bool defaultValue)
        {
            // Lowering first makes the comparison case-insensitive, so any casing of the accepted
            // spellings matches.
            var lowerValue = stringValue.ToLower();

            if (lowerValue == IntegrityGuard.ad(123254816) || lowerValue == IntegrityGuard.ad(123254814))
            {
                return true;
            }

            if (lowerValue == IntegrityGuard.ad(123254805) || lowerValue == IntegrityGuard.ad(123254786))
            {
                return false;
            }

            // Text that matches neither pair yields the caller's default instead of an error.
            return defaultValue;
        }

        // helper to process different fail actions - throw exception, silently continue, etc

        private static int ProcessMissingValueCase(FailAction failAction, int defaultValue, string errorMessage)
        {
            // int.MaxValue can only be returned for a FailAction other than Default or Throw,
            // because those two cases never reach it.
            var returnValue = int.MaxValue;

            switch (failAction)
            {
                case FailAction.Default:
                    returnValue = defaultValue;
                    break;

                case FailAction.Throw:
                    // The caller builds the message, so it already carries the element name,
                    // attribute name or value text.
                    throw new Exception(errorMessage);
            }

            return returnValue;
        }

        
        private static string ProcessMissingValueCase(FailAction failAction, string defaultValue, string errorMessage)
        {
            // string.Empty is only returned for a FailAction other than Default or Throw.
            var returnValue = string.Empty;
            switch (failAction)
            {
                case FailAction.Default:
                    returnValue = defaultValue;
                    break;

                case FailAction.Throw:
                    throw new Exception(errorMessage);
            }
            return returnValue;
        }
    }
}
