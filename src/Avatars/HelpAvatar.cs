/*
 * Produces the avatar to add for a controller slot, together with a gamertag. The gamer's own
 * avatar description is used when one is signed in and valid. Otherwise a random description is
 * used.
 */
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
        /// Blocks the calling thread by spinning on IsCompleted, with no sleep or timeout, until
        /// the asynchronous fetch finishes.
        /// </summary>
        private static AvatarDescription GetAvatarToAddInternal(SignedInGamer signedInGamer)
        {
            var iascBegAsyncState = AvatarDescription.BeginGetFromGamer(signedInGamer, null, null);

            while (!iascBegAsyncState.IsCompleted)
            {
            }

            return AvatarDescription.EndGetFromGamer(iascBegAsyncState);
        }

        public static AVATARTOADD GetAvatarToAdd(PlayerIndex index)
        {
            var signedInGamer = HELPGAMER.IsPlayerSignedIn(index);
            AvatarDescription avatarDescription;

            if (signedInGamer != null)
            {
                avatarDescription = GetAvatarToAddInternal(signedInGamer);

                // A signed-in gamer without a usable avatar still gets a random one.
                if (!avatarDescription.IsValid)
                {
                    avatarDescription = AvatarDescription.CreateRandom();
                }
            }
            else
            {
                avatarDescription = AvatarDescription.CreateRandom();
            }

            // The name is empty whenever no gamer is signed in.
            return new AVATARTOADD(signedInGamer != null ? signedInGamer.Gamertag : BLANK, avatarDescription);
        }
    }
}
