/*
 * Holds the NPCController that derived behaviours work with and clears it when the component is
 * destroyed.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[DisallowMultipleComponent]
public abstract class NPCBaseBehaviour : MonoBehaviour
{
	[HideInInspector]
	[SerializeField]
	private NPCController _npcController = null;

	protected NPCController NPCController => _npcController;

	/// <summary>
	/// Goes through the virtual setter so that subclasses can detach from the controller.
	/// </summary>
	protected virtual void OnDestroy()
	{
		SetNPCController(null);
	}

	public virtual void SetNPCController(NPCController npcController)
	{
		_npcController = npcController;
	}
}
