// Stand-in for UnityEngine.SocialPlatforms.ILocalUser (Unity Social API): the signed-in player of the platform.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
