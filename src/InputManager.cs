/*
 * Declares an empty singleton component that adds nothing to its base.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
}
