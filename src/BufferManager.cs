/*
 * Holds untyped values for the whole process, keyed by the Vars enum. GetVar returns null for a
 * key never set, and SetVar adds a new key or overwrites an existing one.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BufferManager   {

	public enum Vars
	{
		Scores,
		HighScore
	}
	
	public static object GetVar(Vars key)
	{
		if(buffer.ContainsKey(key))
		{
			return buffer[key];
		}
		return null;
	}
	
	public static void SetVar(Vars key, object value)
	{
		if(buffer.ContainsKey(key))
		{
			buffer[key] = value;
		}
		else
		{
			buffer.Add(key, value);
		}
	}

	private static Dictionary<Vars, object> buffer = new Dictionary<Vars, object>();

}
