/*
 * Serializable holder of the fbIds string array.
 */
using System;

[Serializable]
public class Friends
{
	public string[] fbIds;
}
