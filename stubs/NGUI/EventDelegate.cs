// Stand-in for the NGUI library (Tasharen): EventDelegate, a call to a named method of a MonoBehaviour (or to a
// callback), run by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCachedCallback;

	// Unity's serializer creates the instances of serialized EventDelegate fields with this.
	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	// Changing the target or the method name drops a callback given to the constructor.
	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCachedCallback = null; }
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	// Runs the call; false when there is nothing to call.
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;
		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		if (method == null)
			return false;
		method.Invoke(mTarget, null);
		return true;
	}

	static MethodInfo FindMethod(System.Type type, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(name, flags, null, System.Type.EmptyTypes, null);
			if (method != null)
				return method;
		}
		return null;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		// A delegate may change the list while it runs.
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
				del.Execute();
		}
	}
}
