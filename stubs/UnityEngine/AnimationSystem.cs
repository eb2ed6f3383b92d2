// Stand-in internals (not Unity): the animation step of the frame loop (Animator, legacy Animation) and the reset of render settings.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class AnimationSystem
	{
		private static HashSet<Animation> s_pStepped = new HashSet<Animation>();

#pragma warning disable CA2255 // the stand-in hooks its steps into the frame loop when the module loads
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			FrameHooks.Animation += Step;
			FrameHooks.Reset += Reset;
		}
#pragma warning restore CA2255

		private static void Reset()
		{
			s_pStepped.Clear();
			RenderSettings.Reset();
		}

		// Advances every enabled Animator and Animation on an active object by dt; their events are sent as they pass.
		private static void Step(float dt)
		{
			HashSet<Animation> previous = s_pStepped;
			s_pStepped = new HashSet<Animation>();
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
			{
				if (animator != null && animator.isActiveAndEnabled)
				{
					animator.Update(dt);
				}
			}
			foreach (Animation animation in Object.FindObjectsOfType<Animation>())
			{
				if (animation != null && animation.isActiveAndEnabled)
				{
					s_pStepped.Add(animation);
					// True for an Animation not stepped last frame: new, re-enabled or
					// re-activated.
					animation.Step(dt, !previous.Contains(animation));
				}
			}
		}
	}
}
