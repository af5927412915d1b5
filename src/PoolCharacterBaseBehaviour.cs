/*
 * Fetches the CharacterBaseController on the same GameObject in Awake and logs the name of the
 * object using this behaviour.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PoolCharacterBaseBehaviour : MonoBehaviour
{
	protected CharacterBaseController _poolCharacterController;

	private void Awake()
	{
		_poolCharacterController = gameObject.SafeGetComponent<CharacterBaseController>(false);
		DebugHelper.Log("HEYYYYYYYYYYYYYY !!! this is ME : PoolCharacterBaseBehaviour, i'm in use somewhere: " + gameObject.name);
	}
}
