using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Avatars
{
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using EvriVia.Helpers;

    public static class HelpAvatar
    {
        private static string BLANK = "";
        /// <summary>
        /// Spins on IsCompleted without sleeping, holding the calling thread until the profile
        /// fetch ends.
        /// </summary>
        private static AvatarDescription GetAvatarToAddInternal(SignedInGamer SIG)
        {
            var iascBegAsyncState = AvatarDescription.BeginGetFromGamer(SIG, null, null);

            while (!iascBegAsyncState.IsCompleted)
            {
            }

            var returnValue = AvatarDescription.EndGetFromGamer(iascBegAsyncState);

            return returnValue;
        }

        /// <summary>
        /// Falls back to a random avatar when no player is signed in or the fetched description is
        /// not valid; the gamertag is empty when nobody is signed in.
        /// </summary>
        public static AVATARTOADD GetAvatarToAdd(PlayerIndex index)
        {
            var SIG = HELPGAMER.IsPlayerSignedIn(index);
            AvatarDescription ad2;

            if (SIG != null)
            {
                ad2 = GetAvatarToAddInternal(SIG);

                if (!ad2.IsValid)
                {
                    ad2 = AvatarDescription.CreateRandom();
                }
            }
            else
            {
                ad2 = AvatarDescription.CreateRandom();
            }

            var returnValue = new AVATARTOADD(SIG != null ? SIG.Gamertag : BLANK, ad2);

            return returnValue;
        }
    }
}
