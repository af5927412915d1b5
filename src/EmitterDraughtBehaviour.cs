/*
 * Adds a window sound, played through the SoundManager found on the global controllers object, to
 * the base emitter's turn-end handling.
 */
using System;
using UnityEngine;

public class EmitterDraughtBehaviour : EmitterBaseBehaviour
{
	protected override void NPCController_OnTurnEndedEvent(object sender, EventArgs e)
	{
		base.NPCController_OnTurnEndedEvent(sender, e);
		// Runs after the base handler and only on a turn where the NPC is not skipping.
		if (NPCController.Item.SkipXTurns == 0)
		{
			GameObject globalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
			SoundManager soundManager = globalControllers.SafeGetComponent<SoundManager>(true);
			if (soundManager != null)
			{
				soundManager.PlayWindowSound();
			}
		}
	}
}
