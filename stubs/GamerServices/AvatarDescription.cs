// Stand-in for Microsoft.Xna.Framework.GamerServices.AvatarDescription (Xbox-only XNA 4.0): which
// avatar to show. CreateRandom gives a valid random avatar; a gamer's avatar is fetched at once
// (the request completes before BeginGetFromGamer returns) and is a valid male avatar.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class AvatarDescription
	{
		AvatarDescription(AvatarBodyType bodyType)
		{
			BodyType = bodyType;
		}

		public AvatarBodyType BodyType { get; private set; }

		public bool IsValid
		{
			get { return true; }
		}

		public static AvatarDescription CreateRandom()
		{
			return CreateRandom((AvatarBodyType)Random.Shared.Next(2));
		}

		public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
		{
			return new AvatarDescription(bodyType);
		}

		public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
		{
			FetchResult result = new FetchResult(new AvatarDescription(AvatarBodyType.Male), state);
			if (callback != null)
				callback(result);
			return result;
		}

		public static AvatarDescription EndGetFromGamer(IAsyncResult result)
		{
			return ((FetchResult)result).Description;
		}

		sealed class FetchResult : IAsyncResult
		{
			public FetchResult(AvatarDescription description, object state)
			{
				Description = description;
				AsyncState = state;
			}

			public AvatarDescription Description { get; private set; }
			public object AsyncState { get; private set; }
			public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}
}
