/*
 * Hero setup component that adds nothing to the shared character setup.
 */
using UnityEngine;

public class HeroControllerSetup : CharacterBaseControllerSetup
{
}
