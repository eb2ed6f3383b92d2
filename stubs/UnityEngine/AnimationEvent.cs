// Stand-in for UnityEngine.AnimationEvent (Unity engine): a function name called at a time of a clip, with one parameter.
namespace UnityEngine
{
	public class AnimationEvent
	{
		private float m_fFloatParameter;
		private int m_iIntParameter;
		private string m_sStringParameter;
		private Object m_pObjectReferenceParameter;
		private object m_oArgument;	// the parameter set last: the one sent with the message

		public string functionName { get; set; }
		public float time { get; set; }
		public float floatParameter { get { return m_fFloatParameter; } set { m_fFloatParameter = value; m_oArgument = value; } }
		public int intParameter { get { return m_iIntParameter; } set { m_iIntParameter = value; m_oArgument = value; } }
		public string stringParameter { get { return m_sStringParameter; } set { m_sStringParameter = value; m_oArgument = value; } }
		public Object objectReferenceParameter { get { return m_pObjectReferenceParameter; } set { m_pObjectReferenceParameter = value; m_oArgument = value; } }

		// Sends the event as a message to the scripts of the animated object, with the parameter that was set (none if none was);
		// no receiver is no error.
		internal void Send(GameObject target)
		{
			Messaging.Send(target, functionName, m_oArgument, m_oArgument != null);
		}
	}
}
