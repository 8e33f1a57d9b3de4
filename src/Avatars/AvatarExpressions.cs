/*
 * Builds a fixed set of avatar facial expressions once and serves them statically. Initialize must
 * run before any use: it creates a focused and a neutral expression plus seven more, then gathers
 * the neutral one and those seven into a resting array with a parallel array of display names.
 * Focused, Neutral and RandomRestingExpression assert that initialization has happened, and the
 * random getter picks one entry of the resting array.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Avatars
{
    public static class AvatarExpressions
    {
        /// <summary>
        /// Set only at the very end of Initialize; it guards against a second call and against
        /// reads before the first.
        /// </summary>
        private static bool bInitialized = false;

        private static AvatarExpression expressionFocused;
        private static AvatarExpression expressionNeutral;

        private static AvatarExpression roamingExpression_Blink;
        private static AvatarExpression roamingExpression_ClosedForLongTime;
        private static AvatarExpression roamingExpression_EyebrowBall;
        private static AvatarExpression roamingExpression_EyebrowGrimace;
        private static AvatarExpression roamingExpression_LooksLeft;
        private static AvatarExpression roamingExpression_LooksRight;
        private static AvatarExpression roamingExpression_Wiggle;

        /// <summary>
        /// roamingExpressions and roamingExpressionNames are index-aligned, since entry i of one
        /// names entry i of the other, so both must be edited together.
        /// </summary>
        private static AvatarExpression[] roamingExpressions;
        private static string[] roamingExpressionNames;

        public static void Initialize()
        {
            // A second call to Initialize trips this assert.
            DebugLogger.Logger.Assert(!bInitialized);

            // Every expression below assigns all five features, so none depends on
            // AvatarExpression's default values.
            expressionFocused = new AvatarExpression();

            expressionFocused.LeftEye = AvatarEye.Squint;
            expressionFocused.RightEye = AvatarEye.Squint;
            expressionFocused.LeftEyebrow = AvatarEyebrow.Angry;
            expressionFocused.RightEyebrow = AvatarEyebrow.Angry;
            expressionFocused.Mouth = AvatarMouth.Angry;

            expressionNeutral = new AvatarExpression();

            expressionNeutral.LeftEye = AvatarEye.Neutral;
            expressionNeutral.RightEye = AvatarEye.Neutral;
            expressionNeutral.LeftEyebrow = AvatarEyebrow.Neutral;
            expressionNeutral.RightEyebrow = AvatarEyebrow.Neutral;
            expressionNeutral.Mouth = AvatarMouth.Neutral;

            roamingExpression_Blink = new AvatarExpression();

            roamingExpression_Blink.LeftEye = AvatarEye.Happy;
            roamingExpression_Blink.RightEye = AvatarEye.Happy;
            roamingExpression_Blink.LeftEyebrow = AvatarEyebrow.Raised;
            roamingExpression_Blink.RightEyebrow = AvatarEyebrow.Raised;
            roamingExpression_Blink.Mouth = AvatarMouth.Happy;

            roamingExpression_ClosedForLongTime = new AvatarExpression();

            roamingExpression_ClosedForLongTime.LeftEye = AvatarEye.Confused;
            roamingExpression_ClosedForLongTime.RightEye = AvatarEye.Confused;
            roamingExpression_ClosedForLongTime.LeftEyebrow = AvatarEyebrow.Confused;
            roamingExpression_ClosedForLongTime.RightEyebrow = AvatarEyebrow.Confused;
            roamingExpression_ClosedForLongTime.Mouth = AvatarMouth.Confused;

            roamingExpression_EyebrowBall = new AvatarExpression();

            roamingExpression_EyebrowBall.LeftEye = AvatarEye.Surprised;
            roamingExpression_EyebrowBall.RightEye = AvatarEye.Surprised;
            roamingExpression_EyebrowBall.LeftEyebrow = AvatarEyebrow.Raised;
            roamingExpression_EyebrowBall.RightEyebrow = AvatarEyebrow.Raised;
            roamingExpression_EyebrowBall.Mouth = AvatarMouth.Shocked;

            roamingExpression_EyebrowGrimace = new AvatarExpression();

            roamingExpression_EyebrowGrimace.LeftEye = AvatarEye.Laughing;
            roamingExpression_EyebrowGrimace.RightEye = AvatarEye.Laughing;
            roamingExpression_EyebrowGrimace.LeftEyebrow = AvatarEyebrow.Raised;
            roamingExpression_EyebrowGrimace.RightEyebrow = AvatarEyebrow.Raised;
            roamingExpression_EyebrowGrimace.Mouth = AvatarMouth.Laughing;

            roamingExpression_LooksLeft = new AvatarExpression();

            roamingExpression_LooksLeft.LeftEye = AvatarEye.Sleepy;
            roamingExpression_LooksLeft.RightEye = AvatarEye.LookUp;
            roamingExpression_LooksLeft.LeftEyebrow = AvatarEyebrow.Angry;
            roamingExpression_LooksLeft.RightEyebrow = AvatarEyebrow.Angry;
            roamingExpression_LooksLeft.Mouth = AvatarMouth.PhoneticAi;

            roamingExpression_LooksRight = new AvatarExpression();

            roamingExpression_LooksRight.LeftEye = AvatarEye.LookUp;
            roamingExpression_LooksRight.RightEye = AvatarEye.LookUp;
            roamingExpression_LooksRight.LeftEyebrow = AvatarEyebrow.Neutral;
            roamingExpression_LooksRight.RightEyebrow = AvatarEyebrow.Neutral;
            roamingExpression_LooksRight.Mouth = AvatarMouth.PhoneticFv;

            roamingExpression_Wiggle = new AvatarExpression();

            roamingExpression_Wiggle.LeftEye = AvatarEye.Sleepy;
            roamingExpression_Wiggle.RightEye = AvatarEye.Sleepy;
            roamingExpression_Wiggle.LeftEyebrow = AvatarEyebrow.Angry;
            roamingExpression_Wiggle.RightEyebrow = AvatarEyebrow.Angry;
            roamingExpression_Wiggle.Mouth = AvatarMouth.PhoneticW;

            // Eight entries with neutral at index 0, so neutral is one of the possible random
            // picks; Focused is left out.
            roamingExpressions = new AvatarExpression[]
            {   expressionNeutral, roamingExpression_Blink, roamingExpression_ClosedForLongTime,
                roamingExpression_EyebrowBall, roamingExpression_EyebrowGrimace, roamingExpression_LooksLeft,
                roamingExpression_LooksRight, roamingExpression_Wiggle};

            // The first name comes from StringDecoder rather than a literal; the other seven are
            // plain text in the same order as the expressions above.
            roamingExpressionNames = new string[]
            { StringDecoder.Decode(-2024525680), "Blink", "Closed For Long Time", "EyebrowBall", "EyebrowGrimace",
                "LooksLeft", "LooksRight", "Wiggle" };

            bInitialized = true;
        }
        public static AvatarExpression Focused
        {
            get
            {
                DebugLogger.Logger.Assert(bInitialized);

                return expressionFocused;
            }
        }
        public static AvatarExpression Neutral
        {
            get
            {
                DebugLogger.Logger.Assert(bInitialized);

                return expressionNeutral;
            }
        }
        /// <summary>
        /// There is no assert here, so before Initialize this returns null rather than tripping the
        /// check the other getters make.
        /// </summary>
        public static AvatarExpression[] RestingExpressions
        {
            get
            {
                return roamingExpressions;
            }
        }
        /// <summary>
        /// Like RestingExpressions, this returns null before Initialize.
        /// </summary>
        public static string[] RestingExpressionNames
        {
            get
            {
                return roamingExpressionNames;
            }
        }

        // Select random resting expression (from among fidget expressions) for a user
        public static AvatarExpression RandomRestingExpression
        {
            get
            {
                DebugLogger.Logger.Assert(bInitialized);

                // The index comes from Next(roamingExpressions.Length); with a System.Random-style
                // upper bound that gives 0 to Length - 1, which is 0 to 7 for the eight entries.
                return roamingExpressions[PureHelpers.HELPGENERIC.Random.Next(roamingExpressions.Length)];
            }
        }
    }
}
