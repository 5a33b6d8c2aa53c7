// Stand-in for Unity's audio mixer (part of the engine stand-in, see UnityEngine.cs): it keeps the
// values it is given; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		protected Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
	}
}
