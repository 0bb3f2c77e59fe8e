// Part of the GUI package stand-in: a hidden kept object whose Update advances the running panel
// transitions by the engine's unscaled frame step (so they also run while the game is paused).
using System.Collections.Generic;
using UnityEngine;

internal class EZTransitionDriver : MonoBehaviour
{
	private static EZTransitionDriver s_Driver;
	private static List<EZTransition> s_Running = new List<EZTransition>();

	internal static void Add(EZTransition transition)
	{
		if (s_Driver == null)
		{
			s_Running.Clear();
			GameObject go = new GameObject("_EZTransitionDriver");
			DontDestroyOnLoad(go);
			s_Driver = go.AddComponent<EZTransitionDriver>();
		}
		if (!s_Running.Contains(transition))
			s_Running.Add(transition);
	}

	private void Update()
	{
		foreach (EZTransition transition in s_Running.ToArray())
		{
			if (!transition.Advance(EngineHost.FrameStep))
				s_Running.Remove(transition);
		}
	}
}
