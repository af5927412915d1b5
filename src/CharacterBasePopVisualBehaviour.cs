using UnityEngine;

/// <summary>
/// Pop visual of a swimmer prefab, linked to the controller that drives it.
/// </summary>
public class CharacterBasePopVisualBehaviour : AbstractBasePopVisualBehaviour
{
    [HideInInspector]
    [SerializeField]
    protected CharacterBaseController _characterController;

    public void SetCharacterController(CharacterBaseController characterController)
    {
        _characterController = characterController;
    }
}
