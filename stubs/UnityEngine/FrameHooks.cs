// Stand-in internals (not Unity): hooks through which the frame loop steps other systems of the engine stand-in.
namespace UnityEngine
{
	// Stand-in internals: systems of the engine stand-in that the frame loop steps.
	internal static class FrameHooks
	{
		internal static System.Action<float> Physics;    // after FixedUpdate, dt = Time.fixedDeltaTime (= this frame's deltaTime)
		internal static System.Action<float> Animation;  // after coroutines/Invoke, before LateUpdate, dt = Time.deltaTime
		internal static System.Action Reset;             // Host.Reset clears these systems' state
	}
}
