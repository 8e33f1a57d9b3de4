/*
 * Pairs a display name with an AvatarDescription. The description is either supplied by the caller
 * or generated at random, optionally for a chosen body type, and neither value changes after
 * construction.
 */
namespace EvriVia.Avatars {
    using System;
    using Microsoft.Xna.Framework.GamerServices;

    
    public class AVATARTOADD {
        private String _szDisplayName;
        private AvatarDescription _avatarDescription;


        /// <summary>
        /// Stores both values exactly as given, with no checks.
        /// </summary>
        public AVATARTOADD(String szDisplayName, AvatarDescription avatarDescription) {
            this._szDisplayName = szDisplayName;
            this._avatarDescription = avatarDescription;
        }
        
        public AVATARTOADD() {
            _initRandomAvatar();
        }
        
        public AVATARTOADD(AvatarBodyType avatarBodyType) {
            this._initRandomAvatar(avatarBodyType);
        }
        
        private void _initRandomAvatar(AvatarBodyType avatarBodyType) {
            this._avatarDescription = AvatarDescription.CreateRandom(avatarBodyType);
            // The name concatenates the BodyType enum value of the generated description, so a
            // female body type gives "Random Female Avatar".
            this._szDisplayName =  "Random " + this._avatarDescription.BodyType + " Avatar";
        }
        
        private void _initRandomAvatar() {
            this._avatarDescription = AvatarDescription.CreateRandom();
            this._szDisplayName = "Random Avatar";
        }
        
        public String DisplayName {
            get { 
                return this._szDisplayName;
            }
        }
        
        public AvatarDescription AvatarDescription {
            get { 
                return this._avatarDescription;
            }
        }
    }
}
