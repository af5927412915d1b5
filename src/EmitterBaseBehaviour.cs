/*
 * Makes an NPC spawn a pool object on a turn cycle, driven by its NPCController's turn-start and
 * turn-end events and by the depop event of the spawned object's controller. The state kept in
 * _emitterState moves through this cycle: PreparingToEmit, then WillEmit, then IsEmitting, then a
 * depop state or WaitingForDepop, and then Stopped or back to the start when LoopingMode allows
 * it. SetNPCController must be called for the state to be initialized and the handlers attached,
 * and OnEnable and OnDisable attach and detach them. Sprite feedback is sent to every
 * MultipleSpritesController under the NPC's SpritesTransform.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public class EmitterBaseBehaviour : NPCBaseBehaviour
{
	public int EmissionNbImages = 1;

	[Range(0f, 1f)]
	public float EmissionDuration = 0.4f;

	/// <summary>
	/// -1 means no sprite is forced when the emitted object depops.
	/// </summary>
	public int DepoppingImageIndex = -1;

	public GameObject EmittedPrefab = null;

	public string EmittedSpriteName = null;

	public EmitterLoopingModeEnum LoopingMode = EmitterLoopingModeEnum.None;

	[HideInInspector]
	[SerializeField]
	protected EmitterBaseStateEnum _emitterState;

	[HideInInspector]
	[SerializeField]
	private int _initialControllerSkipXTurns;

	private PoolObjectController _registeredEmittedController = null;

	public PoolObjectController RegisteredEmittedController => _registeredEmittedController;

	/// <summary>
	/// Detaches from the previously tracked controller before replacing it, so at most one depop
	/// handler is attached. Passing null only clears the tracking.
	/// </summary>
	public virtual void RegisterEmitted(PoolObjectController emitted)
	{
		if (_registeredEmittedController != null)
		{
			_registeredEmittedController.OnDepopEvent -= EmittedController_OnDepopEvent;
		}
		_registeredEmittedController = emitted;
		if (_registeredEmittedController != null)
		{
			_registeredEmittedController.OnDepopEvent += EmittedController_OnDepopEvent;
		}
	}

	private void OnEnable()
	{
		RegisterNPCController();
	}

	private void OnDisable()
	{
		UnregisterNPCController();
	}

	/// <summary>
	/// Detaches from the old controller before the base class replaces it, because otherwise the
	/// handlers would stay on the old one. When npcController is null, as in the base OnDestroy,
	/// the initialization and attach steps do nothing.
	/// </summary>
	public override void SetNPCController(NPCController npcController)
	{
		UnregisterNPCController();
		base.SetNPCController(npcController);
		InitializeEmitter();
		RegisterNPCController();
	}

	/// <summary>
	/// For example, SkipXTurns 2 starts in PreparingToEmit, while 0 or a negative value starts in
	/// WillEmit.
	/// </summary>
	private void InitializeEmitter()
	{
		if (NPCController != null)
		{
			_initialControllerSkipXTurns = NPCController.Item.SkipXTurns;
			if (_initialControllerSkipXTurns > 0)
			{
				_emitterState = EmitterBaseStateEnum.PreparingToEmit;
			}
			else
			{
				_emitterState = EmitterBaseStateEnum.WillEmit;
			}
		}
	}

	private void RegisterNPCController()
	{
		if (NPCController != null)
		{
			NPCController.OnTurnStartedEvent += NPCController_OnTurnStartedEvent;
			NPCController.OnTurnEndedEvent += NPCController_OnTurnEndedEvent;
		}
	}

	private void UnregisterNPCController()
	{
		if (NPCController != null)
		{
			NPCController.OnTurnStartedEvent -= NPCController_OnTurnStartedEvent;
			NPCController.OnTurnEndedEvent -= NPCController_OnTurnEndedEvent;
		}
	}

	/// <summary>
	/// Acts only in WillEmit. The state is set to IsEmitting before Emit, so a second turn start
	/// cannot emit again.
	/// </summary>
	private void NPCController_OnTurnStartedEvent(object sender, EventArgs e)
	{
		if (_emitterState != EmitterBaseStateEnum.WillEmit)
		{
			return;
		}
		MultipleSpritesController[] spriteControllers = NPCController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		foreach (MultipleSpritesController spriteController in spriteControllers)
		{
			spriteController.PlaySequence(EmissionNbImages, EmissionDuration);
		}
		_emitterState = EmitterBaseStateEnum.IsEmitting;
		Emit();
	}

	protected virtual void NPCController_OnTurnEndedEvent(object sender, EventArgs e)
	{
		// The state machine is advanced only on a turn where the NPC is not skipping.
		if (NPCController.Item.SkipXTurns != 0)
		{
			return;
		}
		switch (_emitterState)
		{
		case EmitterBaseStateEnum.IsEmitting:
			switch (LoopingMode)
			{
			case EmitterLoopingModeEnum.StopAfterEmission:
				StopEmitter();
				break;
			case EmitterLoopingModeEnum.LoopAfterEmission:
				LoopEmitter();
				break;
			default:
				// Covers None and every mode that waits for a depop, so the state rests here until
				// EmittedController_OnDepopEvent changes it.
				_emitterState = EmitterBaseStateEnum.WaitingForDepop;
				break;
			}
			break;
		case EmitterBaseStateEnum.WillEmit:
			break;
		// Advances the sprites by one frame, and the next turn start then emits.
		case EmitterBaseStateEnum.PreparingToEmit:
		{
			MultipleSpritesController[] spriteControllers = NPCController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
			foreach (MultipleSpritesController spriteController in spriteControllers)
			{
				spriteController.GoToNextSprite(1f);
			}
			_emitterState = EmitterBaseStateEnum.WillEmit;
			break;
		}
		case EmitterBaseStateEnum.EmittedIsDepopping:
		case EmitterBaseStateEnum.EmittedIsSelfDepopping:
			// StopAfterAnyDepop always stops. LoopAfterEmittedSelfDepopOnly stops on a depop that
			// was not self-requested and loops on one that was. LoopAfterAnyDepop always loops,
			// and any other mode leaves the state unchanged.
			if (LoopingMode == EmitterLoopingModeEnum.StopAfterAnyDepop || (LoopingMode == EmitterLoopingModeEnum.LoopAfterEmittedSelfDepopOnly && _emitterState != EmitterBaseStateEnum.EmittedIsSelfDepopping))
			{
				StopEmitter();
				break;
			}
			if (LoopingMode == EmitterLoopingModeEnum.LoopAfterAnyDepop || (LoopingMode == EmitterLoopingModeEnum.LoopAfterEmittedSelfDepopOnly && _emitterState == EmitterBaseStateEnum.EmittedIsSelfDepopping))
			{
				LoopEmitter();
			}
			break;
		case EmitterBaseStateEnum.WaitingForDepop:
			break;
		case EmitterBaseStateEnum.Stopped:
			break;
		}
	}

	/// <summary>
	/// Records how the emitted object left so that the next turn end can choose to stop or to loop.
	/// </summary>
	private void EmittedController_OnDepopEvent(object sender, DepopEventArgs e)
	{
		_registeredEmittedController = null;
		if (DepoppingImageIndex != -1)
		{
			MultipleSpritesController[] spriteControllers = NPCController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
			foreach (MultipleSpritesController spriteController in spriteControllers)
			{
				spriteController.ForceCurrentsprite(DepoppingImageIndex, 1f);
			}
		}
		if (e.DepopType == PoolObjectDepopTypeEnum.SelfRequest)
		{
			_emitterState = EmitterBaseStateEnum.EmittedIsSelfDepopping;
		}
		else
		{
			_emitterState = EmitterBaseStateEnum.EmittedIsDepopping;
		}
	}

	private void Emit()
	{
		Entity entity = new Entity(EmittedPrefab, EntityTypeEnum.Object);
		// Builds a 1x1 object on the NPC's tile, facing the NPC's direction.
		TiledItem item = new TiledItem(entity, EmittedSpriteName, NPCController.CurrentCoordinates, 1, 1, NPCController.CurrentDirection, false);
		PoolObject emitted = new PoolObject(item);
		// One below the NPC, so the emitted object is drawn behind it.
		emitted.SortingOrder = NPCController.Item.SortingOrder - 1;
		PoolObjectController newController = NPCController.EmitPoolObject(emitted);
		// Only the modes that react to a depop keep a handle on the emitted controller.
		if (LoopingMode != EmitterLoopingModeEnum.None && LoopingMode != EmitterLoopingModeEnum.LoopAfterEmission)
		{
			RegisterEmitted(newController);
		}
	}

	private void StopEmitter()
	{
		MultipleSpritesController[] spriteControllers = NPCController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		for (int i = 0; i < spriteControllers.Length; i++)
		{
			// Shows the last image of each sprite sequence.
			spriteControllers[i].ForceCurrentsprite(spriteControllers[i].Data.Length - 1, 1f);
		}
		_emitterState = EmitterBaseStateEnum.Stopped;
	}

	/// <summary>
	/// Resets the sprites to their first image, restores the original skip count, and enters the
	/// same starting state that InitializeEmitter picks.
	/// </summary>
	private void LoopEmitter()
	{
		MultipleSpritesController[] spriteControllers = NPCController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		foreach (MultipleSpritesController spriteController in spriteControllers)
		{
			spriteController.ForceCurrentsprite(0, 1f);
		}
		NPCController.UpdateSkipXTurns(_initialControllerSkipXTurns);
		if (_initialControllerSkipXTurns > 0)
		{
			_emitterState = EmitterBaseStateEnum.PreparingToEmit;
		}
		else
		{
			_emitterState = EmitterBaseStateEnum.WillEmit;
		}
	}
}
