using System;
using UnityEngine;

namespace BeastQuest.Example
{
	// Small helpers of the scene builders: objects with components under a parent, buttons wired to handlers, text fields.
	public static class SceneKit
	{
		// A new object under parent (null: at the root) with the given components, added in order (their Awake runs in that
		// order when the scene's build is over).
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
			return go;
		}

		public static T Add<T>(string name, Transform parent) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		public static GameObject Tagged(GameObject go, string tag)
		{
			go.tag = tag;
			return go;
		}

		// A button whose screen area is centred on screenPosition; its release sends handler (with the button) to target.
		public static UIButton Button(string name, Transform parent, Vector2 screenPosition, GameObject target, string handler)
		{
			UIButton b = Add<UIButton>(name, parent);
			b.screenPosition = screenPosition;
			if (target != null)
			{
				b.onReleaseEvent.AddTarget(target, handler);
			}
			return b;
		}

		public static UITextField Text(string name, Transform parent)
		{
			return Add<UITextField>(name, parent);
		}

		// A legacy Animation holding one clip (the default clip) of the given length.
		public static Animation Anim(GameObject go, string clipName, float length)
		{
			Animation a = go.AddComponent<Animation>();
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			clip.length = length;
			a.AddClip(clip, clipName);
			a.clip = clip;
			return a;
		}
	}
}
