/*
 * Serializable mission with an objective, a latitude and a longitude.
 */
using System;

namespace Obnolia
{
	[Serializable]
	public class MissionData
	{
		public string Objective;
		public double lat;
		public double lon;
	}
}
