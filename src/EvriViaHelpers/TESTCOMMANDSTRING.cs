/*
 * Holds one test step as a command name plus a fixed-size parameter array, and rebuilds it as text
 * by joining them with g_szParamDivider.
 */
namespace EvriVia.Helpers
{
    using EvriVia.PureHelpers;

    public partial class TESTCOMMANDSTRING
    {
        public static int g_iMaxCommandParams = 2;

        public string szCommand;
        public string[] szParam;

        public TESTCOMMANDSTRING()
        {
            szParam = new string[g_iMaxCommandParams];
        }


        public string GetWholeCommandString()
        {
            string Result = szCommand;

            for (int i = 0; i < TESTCOMMANDSTRING.g_iMaxCommandParams; i++)
            {
                // Joining stops at the first null or empty slot, so command X with parameters
                // {"5", null} gives X, divider, 5.
                if (szParam[i] != string.Empty && szParam[i] != null)
                {
                    Result += TESTCOMMANDSTRING.g_szParamDivider;
                    Result += szParam[i];
                }
                else
                {
                    break;
                }
            }

            return Result;
        }
    }
}
