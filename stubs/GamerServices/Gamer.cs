// Stand-in for Microsoft.Xna.Framework.GamerServices.Gamer, SignedInGamer, SignedInGamerCollection
// and GamerPrivileges (Xbox-only XNA 4.0): the signed-in profiles. One local gamer, "Player1" on
// PlayerIndex.One, is signed in and allowed online sessions and purchases; a test may clear or
// change the list.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public abstract class Gamer
	{
		static readonly SignedInGamerCollection s_SignedInGamers = new SignedInGamerCollection
		{
			new SignedInGamer("Player1", PlayerIndex.One, true, true, true)
		};

		public static SignedInGamerCollection SignedInGamers
		{
			get { return s_SignedInGamers; }
		}

		public string Gamertag { get; private set; }

		internal Gamer(string szGamertag)
		{
			Gamertag = szGamertag;
		}
	}

	public class SignedInGamer : Gamer
	{
		public SignedInGamer(string szGamertag, PlayerIndex playerIndex, bool bIsSignedInToLive, bool bAllowOnlineSessions, bool bAllowPurchaseContent)
			: base(szGamertag)
		{
			PlayerIndex = playerIndex;
			IsSignedInToLive = bIsSignedInToLive;
			Privileges = new GamerPrivileges(bAllowOnlineSessions, bAllowPurchaseContent);
		}

		public PlayerIndex PlayerIndex { get; private set; }
		public bool IsSignedInToLive { get; private set; }
		public GamerPrivileges Privileges { get; private set; }
	}

	/// <summary>The signed-in gamers, in sign-in order.</summary>
	public class SignedInGamerCollection : Collection<SignedInGamer>
	{
	}

	public sealed class GamerPrivileges
	{
		internal GamerPrivileges(bool bAllowOnlineSessions, bool bAllowPurchaseContent)
		{
			AllowOnlineSessions = bAllowOnlineSessions;
			AllowPurchaseContent = bAllowPurchaseContent;
		}

		public bool AllowOnlineSessions { get; private set; }
		public bool AllowPurchaseContent { get; private set; }
	}
}
